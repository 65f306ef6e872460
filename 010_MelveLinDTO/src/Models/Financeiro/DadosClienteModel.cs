/*
 * Holds the customer data of a checkout order, serialized with snake_case JSON keys; the name,
 * email and document fields are plain strings with no format check.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Financeiro
{
    public class DadosClienteModel
    {
        [JsonProperty(PropertyName = "name")]
        public string NomeCliente { get; set; }

        [JsonProperty(PropertyName = "email")]
        public string EmailCliente { get; set; }

        [JsonProperty(PropertyName = "document")]
        public string Documento { get; set; }

        [JsonProperty(PropertyName = "document_type")]
        public string TipoDocumento { get; set; }

        [JsonProperty(PropertyName = "type")]
        public string Tipo { get; set; }

        /// <summary>
        /// Telefones is the only property left out of the JSON when it is null; every other
        /// property is written even when its value is null.
        /// </summary>
        [JsonProperty(PropertyName = "phones", NullValueHandling = NullValueHandling.Ignore)]
        public PhonesModel Telefones { get; set; }
    }
}
