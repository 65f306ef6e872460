/*
 * Maps the access token, type, refresh token, expiry and scope from snake-case JSON names onto
 * properties.
 */
using Newtonsoft.Json;
using System;

namespace MelveLin.DTO.Models.BeltaroPromo
{
    public class TokenBeltaroPromoModel
    {
        [JsonProperty(PropertyName = "access_token")]
        public string AccessToken { set; get; }
        [JsonProperty(PropertyName = "token_type")]
        public string TokenType { set; get; }
        [JsonProperty(PropertyName = "refresh_token")]
        public string RefreshToken { set; get; }
        [JsonProperty(PropertyName = "expires_in")]
        public int ExpiresIn { set; get; }
        [JsonProperty(PropertyName = "scope")]
        public string Scope { set; get; }
        /// <summary>
        /// UltimaAtualizacao has no JsonProperty and no matching response field, so it stays
        /// DateTime.MinValue until code sets it.
        /// </summary>
        public DateTime UltimaAtualizacao { set; get; }
    }
}
