/*
 * Holds two optional character flags for computing profitability and including ICMS in it.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class SelPecaPaiParametro
    {
        public char? CalcRent { get; set; }
        public char? ConsiderarIcmsRent { get; set; }
    }
}
