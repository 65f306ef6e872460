/*
 * Wraps a JSON ownership-table response with an outcome flag, a flag for whether participation
 * data is present, a message, and a list of QuadroSocietario entries. The list stays null when its
 * key is missing.
 */
using Newtonsoft.Json;
using System.Collections.Generic;


namespace MelveLin.DTO.Models.Financeiro.Integracao.Deps
{
    public class QuadroSocietarioV2
    {
        [JsonProperty("success", NullValueHandling = NullValueHandling.Ignore)]
        public bool? Success { get; set; }

        [JsonProperty("comParticipacao", NullValueHandling = NullValueHandling.Ignore)]
        public bool? ComParticipacao { get; set; }

        [JsonProperty("message", NullValueHandling = NullValueHandling.Ignore)]
        public string Message { get; set; }

        [JsonProperty("quadroSocietario", NullValueHandling = NullValueHandling.Ignore)]
        public List<QuadroSocietario> QuadroSocietario { get; set; }
    }
}
