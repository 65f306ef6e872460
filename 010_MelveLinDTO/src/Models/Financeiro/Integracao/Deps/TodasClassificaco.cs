/*
 * JSON model for one named classification: the score reached, the required limit, a multiplier, a
 * Validade count, and minimum and maximum limits. The numbers are nullable, so a missing field
 * stays null rather than 0.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace MelveLin.DTO.Models.Financeiro.Integracao.Deps
{
    public class TodasClassificaco
    {
        [JsonProperty(PropertyName = "nome", NullValueHandling = NullValueHandling.Ignore)]
        public string Nome { get; set; }

        [JsonProperty(PropertyName = "pontuacaoAtingida", NullValueHandling = NullValueHandling.Ignore)]
        public double? PontuacaoAtingida { get; set; }

        [JsonProperty(PropertyName = "limiteExigido", NullValueHandling = NullValueHandling.Ignore)]
        public double? LimiteExigido { get; set; }

        [JsonProperty(PropertyName = "multiplicadorArranque", NullValueHandling = NullValueHandling.Ignore)]
        public double? MultiplicadorArranque { get; set; }

        /// <summary>
        /// Validade is int? while the other numbers are double?, so it expects a whole JSON number.
        /// </summary>
        [JsonProperty(PropertyName = "validade", NullValueHandling = NullValueHandling.Ignore)]
        public int? Validade { get; set; }

        [JsonProperty(PropertyName = "limiteMinimo", NullValueHandling = NullValueHandling.Ignore)]
        public double? LimiteMinimo { get; set; }

        [JsonProperty(PropertyName = "limiteMaximo", NullValueHandling = NullValueHandling.Ignore)]
        public double? LimiteMaximo { get; set; }

    }
}
