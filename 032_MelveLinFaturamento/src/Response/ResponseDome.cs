/*
 * Maps two replies: an authentication result with its access token and its created and expiry
 * times as strings, and a certificate call's return code, message and event id.
 */
using Newtonsoft.Json;

namespace MelveLin.Faturamento.Response
{
    public class ResponseDome
    {
        [JsonProperty("message")]
        public string Mensagem { get; set; }

        [JsonProperty("authenticated")]
        public bool Autorizacao { get; set; }

        [JsonProperty("created")]
        public string Criacao { get; set; }

        [JsonProperty("expiration")]
        public string Expiracao { get; set; }

        /// <summary>
        /// The property keeps the lower-case JSON name, and the token arrives as a plain string.
        /// </summary>
        [JsonProperty("accessToken")]
        public string accessToken { get; set; }
    }

    public class ResponseDomeCertificado
    {
        [JsonProperty("codigoRetorno")]
        public int CodigoRetorno { get; set; }
        [JsonProperty("mensagemRetorno")]
        public string MensagemRetorno { get; set; }

        [JsonProperty("identificadorEvento")]
        public string IdentificadorEvento { get; set; }

    }
}
