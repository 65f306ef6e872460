/*
 * Maps a Credere authentication JSON response through Newtonsoft.Json attributes into tokens, a
 * lifetime, a nested user reduced to its id, and an error description; BusBaseResponse separately
 * carries an error message and code.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Veiculo.Cadastro.Financeiro
{
    public class RetornoAutenticacaoCredereModel
    {
        [JsonProperty(PropertyName = "access_token")]
        public string Token { get; set; }

        [JsonProperty(PropertyName = "refresh_token")]
        public string RefreshToken { get; set; }

        /// <summary>
        /// An int count read from expires_in, not the DateTime ValidadeToken kept in
        /// PostIntegracaoCredereModel.
        /// </summary>
        [JsonProperty(PropertyName = "expires_in")]
        public int ValidadeToken { get; set; }

        [JsonProperty(PropertyName = "user")]
        public usuarioCredere Usuario { get; set; }

        [JsonProperty(PropertyName = "error_description")]
        public string Erro { get; set; }
    }

    public class usuarioCredere
    {
        [JsonProperty(PropertyName = "id")]
        public int IdUsuario { get; set; }
    }

    public class BusBaseResponse
    {
        public string ErrorMessage { get; set; }

        public string ErrorCode { get; set; }
    }
}
