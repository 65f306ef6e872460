/*
 * JSON model for one band of total commitments: a band label, its start and end values and two
 * percentages. All numbers are double? and null when absent. Nothing checks that ValorInicialFaixa
 * is below ValorFinalFaixa or that the two percentages add up to any total.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace MelveLin.DTO.Models.Financeiro.Integracao.Deps
{
    public class TotalDeCompromissos
    {
        [JsonProperty(PropertyName = "classificacaoDaFaixa", NullValueHandling = NullValueHandling.Ignore)]
        public string ClassificacaoDaFaixa { get; set; }

        [JsonProperty(PropertyName = "valorInicialFaixa", NullValueHandling = NullValueHandling.Ignore)]
        public double? ValorInicialFaixa { get; set; }

        [JsonProperty(PropertyName = "valorFinalFaixa", NullValueHandling = NullValueHandling.Ignore)]
        public double? ValorFinalFaixa { get; set; }

        [JsonProperty(PropertyName = "percentualAVista", NullValueHandling = NullValueHandling.Ignore)]
        public double? PercentualAVista { get; set; }

        [JsonProperty(PropertyName = "percentualParcelado", NullValueHandling = NullValueHandling.Ignore)]
        public double? PercentualParcelado { get; set; }
    }
}
