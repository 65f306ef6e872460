/*
 * Newtonsoft.Json request bodies for creating a proxy account. JsonProperty maps each PascalCase
 * property to a fixed camelCase key, so renaming a property does not change the wire format. Both
 * top-level models embed AutorizacaoProxyOpenBankingModel under "app". Without NullValueHandling,
 * null members are still written as JSON null.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Financeiro
{
    public class CreateAccountProxyModel
    {
        [JsonProperty("userName")]
        public string UserName { get; set; }
        [JsonProperty("password")]
        public string Password { get; set; }
        [JsonProperty("businessArea")]
        public string BusinessArea { get; set; }
        [JsonProperty("email")]
        public string Email { get; set; }
        /// <summary>
        /// Plain bools, so "admin" and "enabled" are always written, as false when unset.
        /// </summary>
        [JsonProperty("admin")]
        public bool Admin { get; set; }
        [JsonProperty("app")]
        public AutorizacaoProxyOpenBankingModel App { get; set; }
        [JsonProperty("organizations")]
        public List<Organization> Organizations { get; set; }
        [JsonProperty("enabled")]
        public bool Enabled { get; set; }
    }

    public class CriacaoContaProxyOpenBankingModel
    {
        /// <summary>
        /// Sent exactly as set; nothing here generates or checks the key.
        /// </summary>
        [JsonProperty("idempotencyKey")]
        public string IdempotencyKey { get; set; }
        [JsonProperty("app")]
        public AutorizacaoProxyOpenBankingModel App { get; set; }
        [JsonProperty("user")]
        public UserModel User { get; set; }
        [JsonProperty("organization")]
        public OrganizationModel Organization { get; set; }

    }

    /// <summary>
    /// UserModel and OrganizationModel have the same three keys but are separate types, so one
    /// cannot be assigned where the other is expected.
    /// </summary>
    public class UserModel
    {
        [JsonProperty("document")]
        public string Document { get; set; }
        [JsonProperty("fullName")]
        public string FullName { get; set; }
        [JsonProperty("email")]
        public string Email { get; set; }
    }

    public class OrganizationModel
    {
        [JsonProperty("document")]
        public string Document { get; set; }
        [JsonProperty("fullName")]
        public string FullName { get; set; }
        [JsonProperty("email")]
        public string Email { get; set; }
    }
}
