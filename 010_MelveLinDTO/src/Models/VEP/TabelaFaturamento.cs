/*
 * Billing table values as doubles: the daily goal, the month's realized total, the daily average,
 * the month goal, and the month and daily performance.
 */
namespace MelveLin.DTO.Models.VEP
{
    public class TabelaFaturamento
    {
        public double ObjetivoXDia {  get; set; }
        public double RealizadosMes { get; set; }
        public double MediaDiaria { get; set; }
        public double ObjetivoMes { get; set; }
        public double PerformanceMes { get; set; }
        public double PerformanceDiaria { get; set; }
    }
}
