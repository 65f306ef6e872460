/*
 * Wraps a JSON response holding an outcome flag, a message and a list of ParticipacaoEmpresa
 * records. When the participacaoEmpresa key is missing or null, the list stays null rather than
 * empty, so callers must check it before iterating.
 */
using Newtonsoft.Json;
using System.Collections.Generic;


namespace MelveLin.DTO.Models.Financeiro.Integracao.Deps
{
    public class ParticipacaoEmpresaV2
    {


        [JsonProperty("success", NullValueHandling = NullValueHandling.Ignore)]
        public bool? Success { get; set; }

        [JsonProperty("message", NullValueHandling = NullValueHandling.Ignore)]
        public string Message { get; set; }

        [JsonProperty("participacaoEmpresa", NullValueHandling = NullValueHandling.Ignore)]
        public List<ParticipacaoEmpresa> ParticipacaoEmpresa { get; set; }
    }
}
