/*
 * The packaging request inherits all six EmbalagemCFOExitResult fields. One object therefore
 * carries the current calculated values together with the CfopIcmsEmbalagem, amount and
 * base-reduction inputs. The result returns the rate, base and value amounts.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class EmbalagemCFOExitRequest : EmbalagemCFOExitResult
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int? CfopIcmsEmbalagem { get; set; }
        public decimal? ValEmbalagem { get; set; }
        public char? FreteUsaCodtrbutItem { get; set; }
        public char? BaseCalculoReduzida { get; set; }
    }

    public class EmbalagemCFOExitResult
    {
        public double? AliqIcmsEmbalagem { get; set; }
        public decimal? BaseIcmsEmbalagem { get; set; }
        public decimal? ValIcmsEmbalagem { get; set; }
        public decimal? ValIcmsIsentoEmbalagem { get; set; }
        public decimal? ValIcmsOutrosEmbalagem { get; set; }
        public decimal? DifIcmsRedEmbalagem { get; set; }
    }
}
