/*
 * Reads the accessToken field of a JSON authentication response into AccessToken.
 */
using System.Text.Json.Serialization;

namespace MelveLin.DTO.Models.Fabrica.PRIRALOR.Authentication
{
    public class AccessTokenModelApi
    {
        [JsonPropertyName("accessToken")]
        public string AccessToken { get; set; }
    }
}
