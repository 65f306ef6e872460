/*
 * JSON model of a Solidez result: a Conceito with its Indicadore list, a score with maximum and
 * minimum, a Conceitos string list and a Parecer text. Every property ignores nulls, so absent
 * fields stay null.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace MelveLin.DTO.Models.Financeiro.Integracao.Deps
{
    public class Solidez
    {
        [JsonProperty(PropertyName = "conceito", NullValueHandling = NullValueHandling.Ignore)]
        public string Conceito { get; set; }

        [JsonProperty(PropertyName = "indicadores", NullValueHandling = NullValueHandling.Ignore)]
        public List<Indicadore> Indicadores { get; set; }

        /// <summary>
        /// Nullable, so a missing semInformacao stays distinct from an explicit false.
        /// </summary>
        [JsonProperty(PropertyName = "semInformacao", NullValueHandling = NullValueHandling.Ignore)]
        public bool? SemInformacao { get; set; }

        /// <summary>
        /// The scores are double? and accept any JSON number. No check ties Pontuacao to the range
        /// given by PontuacaoMin and PontuacaoMax.
        /// </summary>
        [JsonProperty(PropertyName = "pontuacao", NullValueHandling = NullValueHandling.Ignore)]
        public double? Pontuacao { get; set; }

        [JsonProperty(PropertyName = "pontuacaoMax", NullValueHandling = NullValueHandling.Ignore)]
        public double? PontuacaoMax { get; set; }

        [JsonProperty(PropertyName = "pontuacaoMin", NullValueHandling = NullValueHandling.Ignore)]
        public double? PontuacaoMin { get; set; }

        [JsonProperty(PropertyName = "conceitos", NullValueHandling = NullValueHandling.Ignore)]
        public List<string> Conceitos { get; set; }

        [JsonProperty(PropertyName = "parecer", NullValueHandling = NullValueHandling.Ignore)]
        public string Parecer { get; set; }
        
    }
}
