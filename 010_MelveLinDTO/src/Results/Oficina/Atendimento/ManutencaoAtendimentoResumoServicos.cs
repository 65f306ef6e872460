/*
 * Service summary with gross, net and time totals as decimals and a discount given both as a
 * double percentage and a decimal amount.
 */
namespace MelveLin.DTO.Results.Oficina.Atendimento
{
    public class ManutencaoAtendimentoResumoServicos
    {
        public decimal TotalBruto { get; set; }
        public double PerDesconto { get; set; }
        public decimal ValDesconto { get; set; }
        public decimal TotalLiquido { get; set; }
        public decimal TempoTotal { get; set; }
    }
}
