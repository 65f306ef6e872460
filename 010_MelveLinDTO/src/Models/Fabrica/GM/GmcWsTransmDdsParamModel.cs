/*
 * Holds the transmission settings for each Empresa and Revenda: API key and authorization,
 * CodigoBac, entry directories, environment markers, and the inbound and outbound URLs, with
 * HoraDownloadAutomatico as an integer.
 */
namespace MelveLin.DTO.Models.Fabrica.GM
{
    public class GmcWsTransmDdsParamModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int HoraDownloadAutomatico { get; set; }
        public string ApiKeyWs { get; set; }
        public string AutorizacaoWs { get; set; }
        /// <summary>
        /// CodigoBac is an int here but a string in GmcGwmSgItemBaseModel, so values moved between
        /// the two need conversion.
        /// </summary>
        public int CodigoBac { get; set; }
        public string DirEntradaAutogiro { get; set; }
        public string DirEntradaConnect { get; set; }
        public string TpGuidHomologacao { get; set; }
        public string TransfWebserviceGm { get; set; }
        public string TransmWsAmbiente { get; set; }
        public string UrlInbound { get; set; }
        public string UrlOutboundCount { get; set; }
        public string UrlOutboundDownload { get; set; }
        public string UrlOutboundMeta { get; set; }
    }
}
