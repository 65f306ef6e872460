/*
 * Four optional reference strings for an item selection. Any of them may be null, and no length
 * limit applies.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecItemEstoqueDadosReferenciaNaSelecaoModel
    {
        public string? ItemEstoquePublico { get; set; }
        public string? DescricaoItemEstoque { get; set; }
        public string? LoteEconomico { get; set; }
        public string? Fornecedor { get; set; }
    }
}
