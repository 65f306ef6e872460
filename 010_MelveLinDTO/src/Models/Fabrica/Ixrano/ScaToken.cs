/*
 * Maps a token response, reading access_token, token_type and expires_in into properties through
 * Newtonsoft JSON names; a missing expires_in leaves ExpiresIn at 0.
 */
using Newtonsoft.Json;


namespace MelveLin.DTO.Models.Fabrica.Ixrano
{
    public class ScaToken
    {
        [JsonProperty(PropertyName = "access_token")]
        public string AccessToken { get; set; }
        
        [JsonProperty(PropertyName = "token_type")]
        public string TokenType { get; set; }

        [JsonProperty(PropertyName = "expires_in")]
        public int ExpiresIn { get; set; }
    }
}
