/*
 * Holds an order number, a nullable numeric SituacaoOS, a text SituacaoLancamento and four int
 * values named by service kind that default to 0.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class OfiOrdemServicoSituacaoModel
    {
        public int NroOS { get; set; }
        public int? SituacaoOS { get; set; }
        public string SituacaoLancamento { get; set; }
        public int ServicoExterno { get; set; }
        public int ServicoInterno { get; set; }
        public int ServicoGarantia { get; set; }
        public int ServicoRevisao { get; set; }
    }
}
