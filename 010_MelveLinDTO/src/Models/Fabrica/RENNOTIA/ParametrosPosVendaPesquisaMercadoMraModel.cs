/*
 * Holds two URLs, one for production and one for homologation, for the post-sale market-survey
 * parameters.
 */
namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class ParametrosPosVendaPesquisaMercadoMraModel
    {
        public string UrlProducao { get; set; }
        public string UrlHomologacao { get; set; }
    }
}
