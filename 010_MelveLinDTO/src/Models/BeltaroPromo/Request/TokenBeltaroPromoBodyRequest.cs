/*
 * Serializes token request fields under snake-case or lower-case JSON names. Required.Always makes
 * Newtonsoft.Json throw if any of them is null.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.BeltaroPromo.Request
{
    public class TokenBeltaroPromoBodyRequest
    {
        [JsonProperty("username", Required = Required.Always)]
        public string UserName { get; set; }

        [JsonProperty("password", Required = Required.Always)]
        public string Password { get; set; }

        [JsonProperty("scope", Required = Required.Always)]
        public string Scope { get; set; }

        /// <summary>
        /// The default lets callers omit GrantType, and "password" is sent unless it is
        /// overwritten.
        /// </summary>
        [JsonProperty("grant_type", Required = Required.Always)]
        public string GrantType { get; set; } = "password";
    }
}
