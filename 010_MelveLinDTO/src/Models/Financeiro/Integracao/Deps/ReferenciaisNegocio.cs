/*
 * Wraps a JSON response with an outcome flag, a message and a list of ReferenciaisNegocioDetalhe
 * entries. Every property is nullable, and a null one is dropped on serialization.
 */
using System.Collections.Generic;
using Newtonsoft.Json;


namespace MelveLin.DTO.Models.Financeiro.Integracao.Deps
{
    public class ReferenciaisNegocio
    {

        [JsonProperty("success", NullValueHandling = NullValueHandling.Ignore)]
        public bool? Success { get; set; }

        [JsonProperty("message", NullValueHandling = NullValueHandling.Ignore)]
        public string Message { get; set; }

        [JsonProperty("referenciaisNegocioDetalhe", NullValueHandling = NullValueHandling.Ignore)]
        public List<ReferenciaisNegocioDetalhe> ReferenciaisNegocioDetalhe { get; set; }

    }
}
