/*
 * Seller goals as doubles: monthly and daily billing and profit, the desired profit margin, and
 * daily contact and ticket goals.
 */
namespace MelveLin.DTO.Models.VEP
{
    public class ObjetivosVendasVendedor
    {
        public double ObjetivoMensalFaturamento { get; set; }
        public double ObjetivoDiarioFaturamento { get; set; }
        public double ObjetivoMensalLucro { get; set; }
        public double ObjetivoDiarioLucro { get; set; }
        public double MargemDesejadaLucro { get; set; }
        public double ObjetivoDiarioContato { get; set; }
        public double ObjetivoDiarioTicket { get; set; }
    }
}
