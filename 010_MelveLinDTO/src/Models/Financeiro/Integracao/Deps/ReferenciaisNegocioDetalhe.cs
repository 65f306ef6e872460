/*
 * Maps one business-reference entry from JSON: a description, a year and month held as strings, a
 * value band and an average band. Each band is given by a code, a description and bounds. Codes
 * and labels are text, the band bounds are nullable doubles, and any null property is omitted on
 * serialization.
 */
using Newtonsoft.Json;


namespace MelveLin.DTO.Models.Financeiro.Integracao.Deps
{
    public class ReferenciaisNegocioDetalhe
    {
        [JsonProperty("descricao", NullValueHandling = NullValueHandling.Ignore)]
        public string Descricao { get; set; }

        [JsonProperty("ano", NullValueHandling = NullValueHandling.Ignore)]
        public string Ano { get; set; }

        [JsonProperty("mes", NullValueHandling = NullValueHandling.Ignore)]
        public string Mes { get; set; }

        [JsonProperty("codigoFaixaValor", NullValueHandling = NullValueHandling.Ignore)]
        public string CodigoFaixaValor { get; set; }

        [JsonProperty("descricaoFaixaValor", NullValueHandling = NullValueHandling.Ignore)]
        public string DescricaoFaixaValor { get; set; }

        /// <summary>
        /// ValorDe and ValorAte bound the value band, as MediaDe and MediaAte bound the average
        /// band. Nothing here checks that the lower bound is below the upper one.
        /// </summary>
        [JsonProperty("valorDe", NullValueHandling = NullValueHandling.Ignore)]
        public double? ValorDe { get; set; }

        [JsonProperty("valorAte", NullValueHandling = NullValueHandling.Ignore)]
        public double? ValorAte { get; set; }

        [JsonProperty("codigoFaixaMedia", NullValueHandling = NullValueHandling.Ignore)]
        public string CodigoFaixaMedia { get; set; }

        [JsonProperty("descricaoFaixaMedia", NullValueHandling = NullValueHandling.Ignore)]
        public string DescricaoFaixaMedia { get; set; }

        [JsonProperty("mediaDe", NullValueHandling = NullValueHandling.Ignore)]
        public double? MediaDe { get; set; }

        [JsonProperty("mediaAte", NullValueHandling = NullValueHandling.Ignore)]
        public double? MediaAte { get; set; }
    }
}
