using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Fabrica.VW
{
    /// <summary>
    /// Answer of the OAuth client-credentials token request of the Autoservice API.
    /// </summary>
    public class AutoserviceToken
    {
        [JsonProperty("access_token")]
        public string AccessToken { get; set; }

        [JsonProperty("token_type")]
        public string TokenType { get; set; }

        [JsonProperty("expires_in")]
        public int? ExpiresIn { get; set; }
    }
}
