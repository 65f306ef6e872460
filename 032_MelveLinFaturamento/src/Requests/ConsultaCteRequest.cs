/*
 * Carries the parameters of a CT-e query, serialized by Newtonsoft.Json under the camelCase keys
 * set in the attributes.
 */
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.Faturamento.Requests
{
    public class ConsultaCteRequest
    {
        [JsonProperty("chaveCte")]
        public string ChaveCte { get; set; }
        /// <summary>
        /// Only the recipient CNPJ is required, and that rule is checked only when DataAnnotations
        /// validation runs on the object.
        /// </summary>
        [Required(ErrorMessage = "Cnpj Destinatário não pode ser NULO ou VAZIO.")]
        [JsonProperty("cnpjDestinatario")]
        public string CnpjDestinatario { get; set; }

        [JsonProperty("timestamp")]
        public string Timestamp { get; set; }

        [JsonProperty("cnpjEmitente")]
        public string CnpjEmitente { get; set; }

        [JsonProperty("numero")]
        public int? Numero { get; set; }

        [JsonProperty("serie")]
        public int? Serie { get; set; }

        /// <summary>
        /// With no parameterless constructor, Newtonsoft.Json builds the object through this one by
        /// matching parameter names to JSON keys; numero and serie stay null when absent.
        /// </summary>
        public ConsultaCteRequest(string chaveCte, string cnpjDestinatario, string timestamp, string cnpjEmitente, int? numero, int? serie)
        {
            ChaveCte = chaveCte;
            CnpjDestinatario = cnpjDestinatario;
            Timestamp = timestamp;
            CnpjEmitente = cnpjEmitente;
            Numero = numero;
            Serie = serie;
        }
    }
}
