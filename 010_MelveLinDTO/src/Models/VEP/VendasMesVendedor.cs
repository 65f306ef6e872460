/*
 * One seller's daily sales row: the day number, the value and the invoice count.
 */
namespace MelveLin.DTO.Models.VEP
{
    public class VendasMesVendedor
    {
        public long Vendedor { get; set; }
        public int Dia { get; set; }
        public double ValorDia { get; set; }
        public int NotasDia { get; set; }
    }
}
