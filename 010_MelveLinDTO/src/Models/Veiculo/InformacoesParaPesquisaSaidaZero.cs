/*
 * Search filters for zero exits: chassi, invoice serie and nota, and an optional DataInicial to
 * DataFinal range.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Veiculo
{
    public class InformacoesParaPesquisaSaidaZero
    {
        [JsonProperty(PropertyName = "chassi")]
        public string? Chassi { get; set; }

        [JsonProperty(PropertyName = "serie")]
        public string? Serie { get; set; }

        [JsonProperty(PropertyName = "nota")]
        public int? Nota { get; set; }

        /// <summary>
        /// Unlike the string dates in the request models, these are DateTime?, so Newtonsoft parses
        /// them when reading.
        /// </summary>
        [JsonProperty(PropertyName = "dataInicial")]
        public DateTime? DataInicial { get; set; }

        [JsonProperty(PropertyName = "dataFinal")]
        public DateTime? DataFinal { get; set; }
    }
}
