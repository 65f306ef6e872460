/*
 * JSON model with an optional success flag, message and error code, plus a list of GrupoIndicadore
 * groups. NullValueHandling.Ignore leaves a missing or null field null, so an absent flag is not
 * read as false.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace MelveLin.DTO.Models.Financeiro.Integracao.Deps
{
    public class Indicadores
    {
        [JsonProperty(PropertyName = "success", NullValueHandling = NullValueHandling.Ignore)]
        public bool? Success { get; set; }

        [JsonProperty(PropertyName = "message", NullValueHandling = NullValueHandling.Ignore)]
        public string Message { get; set; }

        [JsonProperty(PropertyName = "codigoErro", NullValueHandling = NullValueHandling.Ignore)]
        public string CodigoErro { get; set; }

        [JsonProperty(PropertyName = "grupoIndicadores", NullValueHandling = NullValueHandling.Ignore)]
        public List<GrupoIndicadore> GrupoIndicadores { get; set; }
    }
}
