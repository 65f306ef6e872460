/*
 * Result of a GM send read with System.Text.Json; each attribute binds a camel-case key to its
 * property, and StatusCode is kept as a string rather than a number.
 */
using System.Text.Json.Serialization;

namespace MelveLin.DTO.Requests.Fabrica.GM
{
    public class GmEnvioParaDdsResponse
    {
        [JsonPropertyName("gmGuid")]
        public string GmGuid { get; set; }

        [JsonPropertyName("tpGuid")]
        public string TpGuid { get; set; }

        [JsonPropertyName("statusCode")]
        public string StatusCode { get; set; }

        [JsonPropertyName("statusDescription")]   
        public string StatusDescription { get; set; }

    }
}
