/*
 * Reads a token response whose snake_case JSON names map through JsonProperty. Both expiry values
 * stay strings, so callers must parse them before using them as numbers.
 */
using Newtonsoft.Json;


namespace MelveLin.DTO.Models.Fabrica.RENNOTIA.GarantiasClara
{
    public class TokenClaraModel
    {

        [JsonProperty("token_type")]
        public string TokenType { get; set; }

       
        [JsonProperty("expires_in")]
        public string ExpiresIn { get; set; }

       
        [JsonProperty("ext_expires_in")]
        public string ExtExpiresIn { get; set; }

       
        [JsonProperty("access_token")]
        public string AccessToken { get; set; }
    }
}
