/*
 * Holds one custom header key and value for a DealerWebhook, named customHeaderKey and
 * customHeaderValue in JSON.
 */
using MelveLin.Utils;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Fabrica.Lorneren
{
    public class CustomHeaders
    {
        [JsonProperty(PropertyName = "customHeaderKey")]
        public string CustomHeaderKey { get; set; }

        [JsonProperty(PropertyName = "customHeaderValue")]
        public string CustomHeaderValue { get; set; }
    }
}
