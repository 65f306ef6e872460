/*
 * Holds the JSON shapes used when obtaining an access token. RenIntegracacaoRdcsTokenJwt maps the
 * snake_case token response fields. ErroIntegracaoModel and ErroObterJwt map two different error
 * bodies: one has error and error_description, the other has a code, summary, link, id and causes.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Fabrica.Renault
{
    public class RenIntegracacaoRdcsTokenJwt
    {
        [JsonProperty("token_type")]
        public string TokenType { get; set; }
        /// <summary>
        /// ExpiresIn stays 0 when expires_in is absent.
        /// </summary>
        [JsonProperty("expires_in")]
        public int ExpiresIn { get; set; }
        [JsonProperty("access_token")]
        public string AccessToken { get; set; }
        [JsonProperty("scope")]
        public string Scope { get; set; }
    }

    public class ErroIntegracaoModel {
        [JsonProperty("error")]
        public string Error { get; set; }
        [JsonProperty("error_description")]
        public string ErrorDescription { get; set; }
    }

    public class ErroObterJwt
    {
        [JsonProperty("errorCode")]
        public string ErrorCode { get; set; }
        [JsonProperty("errorSummary")]
        public string ErrorSummary { get; set; }
        [JsonProperty("errorLink")]
        public string ErrorLink { get; set; }
        [JsonProperty("errorId")]
        public string ErrorId { get; set; }
        /// <summary>
        /// Each cause is typed object, so it keeps its raw JSON form.
        /// </summary>
        [JsonProperty("errorCauses")]
        public List<object> ErrorCauses { get; set; }
    }
}
