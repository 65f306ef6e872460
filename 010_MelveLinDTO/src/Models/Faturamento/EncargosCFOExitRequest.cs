/*
 * Same shape as the freight, insurance and packaging pairs. The request inherits all six
 * EncargosCFOExitResult fields and adds Empresa, Revenda, the CFOP, the amount and two flags. The
 * result returns the rate, base and value amounts.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class EncargosCFOExitRequest : EncargosCFOExitResult
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int? CfopIcmsEncFinanceiro { get; set; }
        public decimal? ValEncargosFinanceiros { get; set; }
        public char? FreteUsaCodtrbutItem { get; set; }
        public char? BaseCalculoReduzida { get; set; }
    }

    public class EncargosCFOExitResult
    {
        public double? AliqIcmsEncFinanceiro { get; set; }
        public decimal? BaseIcmsEncFinanceiro { get; set; }
        public decimal? ValIcmsEncFinanceiro { get; set; }
        public decimal? ValIcmsIsentoEncFinanceiro { get; set; }
        public decimal? ValIcmsOutrosEncFinanceiro { get; set; }
        public decimal? DifIcmsRedEncFinanceiro { get; set; }
    }
}
