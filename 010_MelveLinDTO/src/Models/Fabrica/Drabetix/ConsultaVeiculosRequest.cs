/*
 * Wraps a RequestModel under a single capitalized "Request" key for JSON serialization.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Fabrica.Drabetix
{
    public class ConsultaVeiculosRequest
    {
        [JsonProperty("Request")]
        public RequestModel Request { get; set; }
    }
}
