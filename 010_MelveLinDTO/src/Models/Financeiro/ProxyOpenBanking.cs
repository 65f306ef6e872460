using Newtonsoft.Json;
using System;

namespace MelveLin.DTO.Models.Financeiro
{
    /// <summary>
    /// App credentials and account login combined for the proxy.
    /// </summary>
    public class AuthProxy
    {
        public AutorizacaoProxyOpenBankingModel App { get; set; }
        public AuthProxyModel Account { get; set; }
    }

    public class Organization
    {

        /// <summary>
        /// CNPJ
        /// </summary>
        [JsonProperty("document")]
        public string Document { get; set; }

        /// <summary>
        /// NomeFantasia ou RazaoSocial
        /// </summary>
        [JsonProperty("fullName")]
        public string FullName { get; set; }

        /// <summary>
        /// Email da Revenda
        /// </summary>
        [JsonProperty("email")]
        public string Email { get; set; }
    }

    /// <summary>
    /// expires_in maps to an Int32; its unit is not defined in this model.
    /// </summary>
    public class TokenProxyResponse
    {
        /// <summary>
        /// Token da Autenticação
        /// </summary>
        [JsonProperty("token")]
        public string Token { get; set; }

        /// <summary>
        /// Tempo (expiracao) do Token da Autenticação
        /// </summary>
        [JsonProperty("expires_in")]
        public Int32 Expiracao { get; set; }

        /// <summary>
        /// Mensage de Suporte sobre o Token (Erro Caso)
        /// </summary>
        [JsonProperty("message")]
        public string Mensagem { get; set; }

        /// <summary>
        /// Tipo do Token da Autenticação
        /// </summary>
        [JsonProperty("token_type")]
        public string Tipo { get; set; }
    }
}
