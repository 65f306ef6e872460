/*
 * Wraps one ClaraClaimModel so that Newtonsoft.Json writes it under the lower-case "claim" key.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Requests.Fabrica.RENNOTIA.Clara
{
    public class RennotiaClaraClaimRequest
    {
        [JsonProperty("claim")]
        public ClaraClaimModel Claim { get; set; }
    }
}
