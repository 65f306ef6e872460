/*
 * JSON model for a total with its breakdown: a description, a numeric ValorTotal, a
 * PercentualTotal kept as text and a list of Iten entries. The percentage arrives unparsed, and
 * null fields are ignored.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace MelveLin.DTO.Models.Financeiro.Integracao.Deps
{
    public class VencimentoPorModalidade2
    {
        [JsonProperty(PropertyName = "descricaoTotal", NullValueHandling = NullValueHandling.Ignore)]
        public string DescricaoTotal { get; set; }

        [JsonProperty(PropertyName = "valorTotal", NullValueHandling = NullValueHandling.Ignore)]
        public double? ValorTotal { get; set; }

        [JsonProperty(PropertyName = "percentualTotal", NullValueHandling = NullValueHandling.Ignore)]
        public string PercentualTotal { get; set; }

        [JsonProperty(PropertyName = "itens", NullValueHandling = NullValueHandling.Ignore)]
        public List<Iten> Itens { get; set; }
    }
}
