/*
 * Wraps a single string: the detailed description text of a solicitation.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class DescricaoDetalhadaModel
    {
        public string DesSolicitacaoDetalhada { get; set; }
    }
}
