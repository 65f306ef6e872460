using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Financeiro.Integracao.Deps
{
    /// <summary>
    /// Corpo do POST de autenticação da Deps (/conta/entrar), que devolve o access_token.
    /// </summary>
    public class FinAuthDeps
    {
        [JsonProperty(PropertyName = "email")]
        public string Email { get; set; }

        [JsonProperty(PropertyName = "senha")]
        public string Senha { get; set; }
    }
}
