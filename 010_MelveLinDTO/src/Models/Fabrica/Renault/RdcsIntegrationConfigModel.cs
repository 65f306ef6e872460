/*
 * Holds connection settings keyed by Empresa and Revenda: an enable flag, token and integration
 * URLs, client id, certificate key id, private key, certificate password and API key.
 */
namespace MelveLin.DTO.Models.Fabrica.Renault
{
    public class RdcsIntegrationConfigModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        /// <summary>
        /// A single char; it is '\0' when never set.
        /// </summary>
        public char HabilitaIntegracaoRdcs { get; set; }
        public string UrlTokenRdcs { get; set; }
        public string UrlIntegracaoRdcs { get; set; }
        public string ClientIdRdcs { get; set; }
        public string CertificadoKidRdcs { get; set; }
        public string PrivateKeyRdcs { get; set; }
        public string SenhaCertificadoRdcs { get; set; }
        public string ApiKey { get; set; }
    }
}
