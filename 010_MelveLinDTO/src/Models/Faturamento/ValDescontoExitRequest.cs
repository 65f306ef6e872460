/*
 * Sends Empresa, Revenda, the discount and retained amounts and the BaseIcmsRetidoBruto flag; the
 * result returns only that flag.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class ValDescontoExitRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public decimal? ValDesconto { get; set; }
        public decimal? ValIcmsRetido { get; set; }
        public char? BaseIcmsRetidoBruto { get; set; }
    }

    public class ValDescontoExitResult
    {
        public char? BaseIcmsRetidoBruto { get; set; }
    }
}
