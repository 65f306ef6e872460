/*
 * Holds profitability table figures: desired and current margin, month and day goals, the month's
 * realized value, performance and daily average. A second class, TabelaContatos, holds the contact
 * daily goal and current average.
 */
namespace MelveLin.DTO.Models.VEP
{
    public class TabelaRentabilidade
    {
        public double MargemDesejada {  get; set; }
        public double MargemAtual { get; set; }
        public double MetaMes { get; set; }
        public double MetaDia { get; set; }
        public double RealizadoMes { get; set; }
        public double PerformanceMes { get; set; }
        public double PerfomanceDiaria { get; set; }
        public double MediaDiaria { get; set; }
    }

    public class TabelaContatos
    {
        public double MetaDiaria { get; set; }
        public double MediaAtual { get; set; }
    }
}
