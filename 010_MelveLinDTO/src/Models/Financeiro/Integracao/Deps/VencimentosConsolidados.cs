/*
 * JSON model grouping consolidated due amounts: a list of InformacaoConsultum entries plus one
 * ItensAVencer and one ItensVencidos object. Absent or null keys leave the matching property null.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace MelveLin.DTO.Models.Financeiro.Integracao.Deps
{
    public class VencimentosConsolidados
    {
        [JsonProperty(PropertyName = "informacaoConsulta", NullValueHandling = NullValueHandling.Ignore)]
        public List<InformacaoConsultum> InformacaoConsulta { get; set; }

        [JsonProperty(PropertyName = "itensAVencer", NullValueHandling = NullValueHandling.Ignore)]
        public ItensAVencer ItensAVencer { get; set; }

        [JsonProperty(PropertyName = "itensVencidos", NullValueHandling = NullValueHandling.Ignore)]
        public ItensVencidos ItensVencidos { get; set; }
    }
}
