/*
 * Deserializes a claim error reply whose error key holds a list of entries, each with a timestamp,
 * a field, a message, an error code and a status; each property skips JSON null rather than
 * failing.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace MelveLin.DTO.Responses.Fabrica.RENNOTIA
{
    public class RennotiaClaraClaimErrorResponse
    {
        [JsonProperty("error", NullValueHandling = NullValueHandling.Ignore)]
        public List<ClaimErrorModel> ListaDetalhesErros { get; set; }
    }

    public class ClaimErrorModel
    {
        /// <summary>
        /// Non-nullable DateTime, so a missing or null requestTimestamp leaves DateTime.MinValue,
        /// which cannot be told apart from a real value.
        /// </summary>
        [JsonProperty("requestTimestamp", NullValueHandling = NullValueHandling.Ignore)]
        public DateTime TempoSolicitacao { get; set; }

        [JsonProperty("fields", NullValueHandling = NullValueHandling.Ignore)]
        public string CampoErro { get; set; }

        [JsonProperty("message", NullValueHandling = NullValueHandling.Ignore)]
        public string Mensagem { get; set; }

        [JsonProperty("errorCode", NullValueHandling = NullValueHandling.Ignore)]
        public string CodigoErro { get; set; }

        [JsonProperty("status", NullValueHandling = NullValueHandling.Ignore)]
        public string CodStatus { get; set; }
    }
}
