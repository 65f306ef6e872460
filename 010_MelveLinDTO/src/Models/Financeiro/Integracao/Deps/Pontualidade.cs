/*
 * Maps two JSON shapes about payment punctuality. Pontualidade carries a grade, a list of
 * Indicadore entries, a no-information flag, a score with its maximum and minimum, the list of
 * possible grades and a written opinion. PontualidadeDePagamento describes one value band with its
 * label, lower and upper bounds, and the shares paid on time and late. Every property is nullable
 * and omitted on serialization when null.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Financeiro.Integracao.Deps
{
    public class Pontualidade
    {

        [JsonProperty("conceito", NullValueHandling = NullValueHandling.Ignore)]
        public string Conceito { get; set; }

        [JsonProperty("indicadores", NullValueHandling = NullValueHandling.Ignore)]
        public List<Indicadore> Indicadores { get; set; }

        /// <summary>
        /// This flag is nullable, like the score fields below, so a reader should check both before
        /// placing Pontuacao between PontuacaoMin and PontuacaoMax.
        /// </summary>
        [JsonProperty("semInformacao", NullValueHandling = NullValueHandling.Ignore)]
        public bool? SemInformacao { get; set; }

        [JsonProperty("pontuacao", NullValueHandling = NullValueHandling.Ignore)]
        public double? Pontuacao { get; set; }

        [JsonProperty("pontuacaoMax", NullValueHandling = NullValueHandling.Ignore)]
        public double? PontuacaoMax { get; set; }

        [JsonProperty("pontuacaoMin", NullValueHandling = NullValueHandling.Ignore)]
        public double? PontuacaoMin { get; set; }

        [JsonProperty("conceitos", NullValueHandling = NullValueHandling.Ignore)]
        public List<string> Conceitos { get; set; }

        [JsonProperty("parecer", NullValueHandling = NullValueHandling.Ignore)]
        public string Parecer { get; set; }
    }

    public class PontualidadeDePagamento
    {

        [JsonProperty("classificacaoDaFaixa", NullValueHandling = NullValueHandling.Ignore)]
        public string ClassificacaoDaFaixa { get; set; }

        [JsonProperty("valorInicialFaixa", NullValueHandling = NullValueHandling.Ignore)]
        public double? ValorInicialFaixa { get; set; }

        [JsonProperty("valorFinalFaixa", NullValueHandling = NullValueHandling.Ignore)]
        public double? ValorFinalFaixa { get; set; }

        /// <summary>
        /// Percentages arrive as double, and nothing here checks that PercentualPontual and
        /// PercentualAtraso add up or stay within any range.
        /// </summary>
        [JsonProperty("percentualPontual", NullValueHandling = NullValueHandling.Ignore)]
        public double? PercentualPontual { get; set; }

        [JsonProperty("percentualAtraso", NullValueHandling = NullValueHandling.Ignore)]
        public double? PercentualAtraso { get; set; }
    }
}
