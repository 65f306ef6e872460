/*
 * Login request and token response shapes whose JSON keys are fixed by JsonProperty, so the C#
 * property names can change without changing the wire format.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    using Newtonsoft.Json;

    public class ObterTokenRequest
    {
        [JsonProperty("userName")]
        public string UserName { get; set; }

        [JsonProperty("password")]
        public string Password { get; set; }
    }

    public class ObterTokenResult
    {
        [JsonProperty("user")]
        public string User { get; set; }

        [JsonProperty("authenticated")]
        public bool Authenticated { get; set; }

        [JsonProperty("accessToken")]
        public string AccessToken { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        /// <summary>
        /// Non-nullable, so a response without dataInicio or dataExpiracao leaves these at
        /// DateTime.MinValue.
        /// </summary>
        [JsonProperty("dataInicio")]
        public DateTime DataInicio { get; set; }

        [JsonProperty("dataExpiracao")]
        public DateTime DataExpiracao { get; set; }
    }
}
