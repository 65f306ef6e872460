using MelveLin.Infra;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Security.Principal;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Fabrica.Renault
{
    /// <summary>
    /// Objeto de serialização, que determina os valores que retornaram da chamada da RenaultOAuth2.GetToken
    /// </summary>
    public class RenIntegracacaoOktaTokenJwt
    {
        /// <summary>
        /// OAuth2 token response. Keys are snake_case as in the OAuth2 standard.
        /// </summary>
        [JsonProperty("token_type")]
        public string TokenType { get; set; }

        /// <summary>
        /// Lifetime in seconds as the standard defines it, e.g. 3600 means the token expires an
        /// hour after issue.
        /// </summary>
        [JsonProperty("expires_in")]
        public int ExpiresIn { get; set; }

        [JsonProperty("access_token")]
        public string AccessToken { get; set; }

        [JsonProperty("scope")]
        public string Scope { get; set; }

    }
}
