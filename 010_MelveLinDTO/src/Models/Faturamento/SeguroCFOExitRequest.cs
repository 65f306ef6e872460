/*
 * The insurance request inherits all six SeguroCFOExitResult fields. One object therefore carries
 * the current calculated amounts together with Empresa, Revenda, CfopIcmsSeguro, ValSeguro and two
 * flag characters.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class SeguroCFOExitRequest : SeguroCFOExitResult
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int? CfopIcmsSeguro { get; set; }
        public decimal? ValSeguro { get; set; }
        public char? FreteUsaCodtrbutItem { get; set; }
        public char? BaseCalculoReduzida { get; set; }
    }

    public class SeguroCFOExitResult
    {
        public double? AliqIcmsSeguro { get; set; }
        public decimal? BaseIcmsSeguro { get; set; }
        public decimal? ValIcmsSeguro { get; set; }
        public decimal? ValIcmsIsentoSeguro { get; set; }
        public decimal? ValIcmsOutrosSeguro { get; set; }
        public decimal? DifIcmsRedSeguro { get; set; }
    }
}
