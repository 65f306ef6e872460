/*
 * The request inherits the four result fields. It sends the current retained flags and discounts
 * together with RegimeEspecialSt, CalcImpostosFabrica and ValIcmsRetido.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class RegimeEspecialSTExitResult
    {
        public char? SomaIcmsRetido { get; set; }
        public char? SomaIcmretCusto { get; set; }
        public decimal? DescontoIcmsRetido { get; set; }
        public decimal? Valdesconto { get; set; }
    }

    public class RegimeEspecialSTExitRequest : RegimeEspecialSTExitResult
    {
        public char? RegimeEspecialSt { get; set; }
        public char? CalcImpostosFabrica { get; set; }
        public decimal? ValIcmsRetido { get; set; }
    }
}
