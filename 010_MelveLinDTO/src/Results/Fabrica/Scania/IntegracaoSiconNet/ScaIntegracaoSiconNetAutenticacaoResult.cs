/*
 * Maps a token response from the SiconNet integration, translating snake_case keys to properties.
 * Every field is kept as a string, including expires_in, so callers must convert the lifetime
 * themselves.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Results.Fabrica.Scania.IntegracaoSiconNet
{
    public class ScaIntegracaoSiconNetAutenticacaoResult
    {
        [JsonProperty(PropertyName = "access_token")]
        public string AccessToken { get; set; }
        [JsonProperty(PropertyName = "expires_in")]
        public string ExpiresIn { get; set; }
        [JsonProperty(PropertyName = "token_type")]
        public string TokenType { get; set; }
        [JsonProperty(PropertyName = "scope")]
        public string Scope { get; set; }
    }
}
