/*
 * Search filter with a plate, a series, an invoice number and a date range. Every value type is
 * nullable, so any omitted criterion deserializes to null instead of 0 or DateTime.MinValue.
 */
using Newtonsoft.Json;
using System;

namespace MelveLin.DTO.Models.Veiculo
{
    public class InformacoesParaPesquisa
    {
        [JsonProperty("placa")]
        public string Placa { get; set; }
        [JsonProperty("serie")]
        public string Serie { get; set; }
        [JsonProperty("nota")]
        public int? Nota { get; set; }
        [JsonProperty("dataInicial")]
        public DateTime? DataInicial { get; set; }
        [JsonProperty("dataFinal")]
        public DateTime? DataFinal { get; set; }
    }
}
