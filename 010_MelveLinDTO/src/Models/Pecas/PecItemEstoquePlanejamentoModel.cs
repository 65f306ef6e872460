/*
 * Extends PecItemEstoqueModel with five nullable fields, unlike the complete model's required
 * same-named columns.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecItemEstoquePlanejamentoModel : PecItemEstoqueModel
    {
        public string? TipoBloqueio { get; set; }
        public int? Grupo { get; set; }
        public string? Marca { get; set; }
        public int? Categoria { get; set; }
        public string? GrupoDesconto { get; set; }
    }
}
