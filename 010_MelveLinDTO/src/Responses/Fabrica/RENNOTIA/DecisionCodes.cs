/*
 * Binds a JSON object with code and description keys into a code and description pair.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Responses.Fabrica.RENNOTIA
{
    public class DecisionCodes
    {
        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }
    }
}
