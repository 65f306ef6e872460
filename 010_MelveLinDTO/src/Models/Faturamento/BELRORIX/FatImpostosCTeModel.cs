/*
 * Holds one set of CST-coded tax values: CST is a plain int that reads 0 until set, every amount
 * and rate is a nullable decimal left null when absent, and indSN is free text.
 */
namespace MelveLin.DTO.Models.Faturamento.BELRORIX
{
    public class FatImpostosCTeModel
    {
        public int CST { get; set; }
        public decimal? vBC { get; set; }
        public decimal? pICMS { get; set; }
        public decimal? vICMS { get; set; }
        public decimal? pRedBC { get; set; }
        public decimal? vBCSTRet { get; set; }
        public decimal? vICMSSTRet { get; set; }
        public decimal? pICMSSTRet { get; set; }
        public decimal? vCred { get; set; }
        public decimal? pRedBCOutraUF { get; set; }
        public decimal? vBCOutraUF { get; set; }
        public decimal? pICMSOutraUF { get; set; }
        public decimal? vICMSOutraUF { get; set; }
        public string indSN { get; set; }
    }
}
