/*
 * Declares an empty parameter model and a holder for one URL and three service-type strings, each
 * nullable and null until set.
 */
namespace MelveLin.DTO.Models.Fabrica.GM
{
    public class GmcParametroModel
    {
        public GmcParametroModel() { }
    }
    
    public class EnviaOssGM
    {
        public string? UrlOssApollo { get; set; }
        public string? TipoServicoOssExt { get; set; }
        public string? TipoServicoOssGar { get; set; }
        public string? TipoServicoOssInt { get; set; }
    }
}
