/*
 * Maps a JSON total with a description, a double amount, a percentage kept as text and a list of
 * Iten entries. A missing itens key leaves the list null, and null properties are omitted on
 * serialization.
 */
using System.Collections.Generic;
using Newtonsoft.Json;


namespace MelveLin.DTO.Models.Financeiro.Integracao.Deps
{
    public class Prejuizo
    {

        [JsonProperty("descricaoTotal", NullValueHandling = NullValueHandling.Ignore)]
        public string DescricaoTotal { get; set; }

        [JsonProperty("valorTotal", NullValueHandling = NullValueHandling.Ignore)]
        public double? ValorTotal { get; set; }

        [JsonProperty("percentualTotal", NullValueHandling = NullValueHandling.Ignore)]
        public string PercentualTotal { get; set; }

        [JsonProperty("itens", NullValueHandling = NullValueHandling.Ignore)]
        public List<Iten> Itens { get; set; }
    }
}
