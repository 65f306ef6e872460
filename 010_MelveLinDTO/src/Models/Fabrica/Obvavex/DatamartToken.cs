/*
 * Receives the token endpoint's JSON. expires_in is kept as a string, so computing an expiry means
 * parsing it first.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Fabrica.Obvavex
{
    public class DatamartToken
    {
        [JsonProperty("access_token")]
        public string AccessToken { get; set; }

        [JsonProperty("token_type")]
        public string TokenType { get; set; }

        [JsonProperty("expires_in")]
        public string ExpiresIn { get; set; }
    }
}
