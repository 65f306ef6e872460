/*
 * Holds eight double amounts for one service: discounts, card use, a discount difference and net
 * values, split by the Mo and Peca suffixes. Being double, sums of these can carry binary
 * rounding.
 */
namespace MelveLin.DTO.Requests.BeltaroPromo.Motor
{
    public class BeltaroPromoDadosAtendimentoModel
    {
        public double ValDescontoMoBeltaroPromo { get; set; }
        public double ValDescontoPecaBeltaroPromo { get; set; }
        public double ValCartaoUtilizado { get; set; }
        public double DiferencaDescontoBeltaroPromo { get; set; }
        public double ValDescontoMo { get; set; }
        public double ValLiquidoPecas { get; set; }
        public double ValLiquidoMo { get; set; }
        public double ValDescontoPeca { get; set; }
    }
}
