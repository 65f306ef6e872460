/*
 * The freight request inherits all six FreteCFOExitResult fields. One object therefore carries the
 * current calculated amounts together with Empresa, Revenda, CfopIcmsFrete, ValFrete and two flag
 * characters.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class FreteCFOExitRequest : FreteCFOExitResult
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int? CfopIcmsFrete { get; set; }
        public decimal? ValFrete { get; set; }
        public char? FreteUsaCodtrbutItem { get; set; }
        public char? BaseCalculoReduzida { get; set; }
    }

    public class FreteCFOExitResult
    {
        public double? AliqIcmsFrete { get; set; }
        public decimal? BaseIcmsFrete { get; set; }
        public decimal? ValIcmsFrete { get; set; }
        public decimal? ValIcmsIsentoFrete { get; set; }
        public decimal? ValIcmsOutrosFrete { get; set; }
        public decimal? DifIcmsRedFrete { get; set; }
    }
}
