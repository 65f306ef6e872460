/*
 * Sends the credentials as JSON, where AppId goes out under key and AppSecret under secret.
 */
using System.Text.Json.Serialization;

namespace MelveLin.DTO.Models.Fabrica.PRIRALOR.Authentication
{
    public class AuthenticationModelApi
    {
        [JsonPropertyName("key")]
        public string AppId { get; set; }

        [JsonPropertyName("secret")]
        public string AppSecret { get; set; }
    }
}
