/*
 * Deserializes an error reply that accepts both problem-details keys (type, title, status, detail,
 * instance) and the statusCode, messageCode and message keys. Each property is a string that skips
 * JSON null, so whichever set the reply fills is kept and the rest stay null.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Responses.Fabrica.RENNOTIA
{
    public class RennotiaErroArquivoSgClaraResponse
    {
        [JsonProperty("type", NullValueHandling = NullValueHandling.Ignore)]
        public string Tipo { get; set; }

        [JsonProperty("title", NullValueHandling = NullValueHandling.Ignore)]
        public string TituloErro { get; set; }

        [JsonProperty("status", NullValueHandling = NullValueHandling.Ignore)]
        public string CodigoStatus { get; set; }

        [JsonProperty("detail", NullValueHandling = NullValueHandling.Ignore)]
        public string Detalhe { get; set; }

        [JsonProperty("instance", NullValueHandling = NullValueHandling.Ignore)]
        public string Instancia { get; set; }

        /// <summary>
        /// This is a string here, while InserirArquivoClaraResponse holds statusCode as an int.
        /// </summary>
        [JsonProperty("statusCode", NullValueHandling = NullValueHandling.Ignore)]
        public string StatusCode { get; set; }

        [JsonProperty("messageCode", NullValueHandling = NullValueHandling.Ignore)]
        public string CodigoMensagem { get; set; }

        [JsonProperty("message", NullValueHandling = NullValueHandling.Ignore)]
        public string Mensagem { get; set; }
    }
}
