/*
 * Holds ten double results: the daily average and the month and daily performance for both billing
 * and profit, plus the current margin, contact and ticket averages, and profitability.
 */
namespace MelveLin.DTO.Models.VEP
{
    public class MediaEPerformance
    {
        public double MediaDiariaFaturamento {  get; set; }
        public double PerformanceMesFaturamento {  get; set; }
        public double PerformanceDiariaFaturamento {  get; set; }
        public double MediaDiariaLucro { get; set; }
        public double PerformanceMesLucro { get; set; }
        public double PerformanceDiariaLucro { get; set; }
        public double MargemAtualLucro { get; set; }
        public double MediaAtualContato { get; set; }
        public double MediaAtualTicket { get; set; }
        public double RentabilidadeLucro { get; set; }
    }
}
