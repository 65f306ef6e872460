/*
 * Request and result pairs for the Pf fields. ValFretePfExitRequest inherits every
 * PctAliqicmsIcmsretPfExitRequest field and adds Empresa and Revenda, so both requests share the
 * same seven fields. ValFretePfExitResult inherits the retained base and value and adds
 * PctMvaIcmsretPf and PctAliqicmsIcmsretPf.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class PctAliqicmsIcmsretPfExitRequest
    {
        public char? CkbValorICMSFreteFPF { get; set; }
        public decimal? BaseIcmsRetidoPf { get; set; }
        public decimal? ValIcmsRetidoPf { get; set; }
        public decimal? PctAliqicmsIcmsretPf { get; set; }
        public decimal? ValIcmsFretePf { get; set; }
        public double? PctMvaIcmsretPf { get; set; }
        public decimal? ValFretePf { get; set; }
    }

    public class PctAliqicmsIcmsretPfExitResult
    {
        public decimal? BaseIcmsRetidoPf { get; set; }
        public decimal? ValIcmsRetidoPf { get; set; }
    }

    public class ValFretePfExitRequest : PctAliqicmsIcmsretPfExitRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
    }

    public class ValFretePfExitResult : PctAliqicmsIcmsretPfExitResult
    {
        public double? PctMvaIcmsretPf { get; set; }
        public decimal? PctAliqicmsIcmsretPf { get; set; }
    }
}
