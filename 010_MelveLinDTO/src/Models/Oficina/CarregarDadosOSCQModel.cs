/*
 * Pairs one work order's header data with its list of solicitations.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class CarregarDadosOSCQModel
    {
        public DadosOSModel DadosOs { get; set; }
        /// <summary>
        /// Starts as an empty list, so callers can add to it without a null check.
        /// </summary>
        public List<OfiSolicitacaoCQModel> Solicitacoes { get; set; } = new List<OfiSolicitacaoCQModel>();
    }
}
