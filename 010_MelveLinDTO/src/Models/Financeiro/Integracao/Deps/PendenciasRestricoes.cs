/*
 * Maps a JSON summary of pending debts and restrictions: counts of pendencies and creditors, an
 * amount, a period, the first and the largest entries with their dates, an outcome flag, an error
 * text and a list of Ocorrencia details. Every property is nullable and omitted on serialization
 * when null. Newtonsoft.Json parses the date keys into DateTime values, while amounts and counts
 * are read as double.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Financeiro.Integracao.Deps
{
    public class PendenciasRestricoes
    {

        [JsonProperty("mensagem", NullValueHandling = NullValueHandling.Ignore)]
        public string Mensagem { get; set; }

        /// <summary>
        /// Counts are typed double, so a fractional JSON number is accepted here; cast with care
        /// where an integer is needed.
        /// </summary>
        [JsonProperty("totalPendencias", NullValueHandling = NullValueHandling.Ignore)]
        public double? TotalPendencias { get; set; }

        [JsonProperty("totalCredores", NullValueHandling = NullValueHandling.Ignore)]
        public double? TotalCredores { get; set; }

        [JsonProperty("valor", NullValueHandling = NullValueHandling.Ignore)]
        public double? Valor { get; set; }

        [JsonProperty("periodoInicial", NullValueHandling = NullValueHandling.Ignore)]
        public DateTime? PeriodoInicial { get; set; }

        [JsonProperty("periodoFinal", NullValueHandling = NullValueHandling.Ignore)]
        public DateTime? PeriodoFinal { get; set; }

        [JsonProperty("valorPrimeiro", NullValueHandling = NullValueHandling.Ignore)]
        public double? ValorPrimeiro { get; set; }

        [JsonProperty("dataPrimeiro", NullValueHandling = NullValueHandling.Ignore)]
        public DateTime? DataPrimeiro { get; set; }

        [JsonProperty("valorMaior", NullValueHandling = NullValueHandling.Ignore)]
        public double? ValorMaior { get; set; }

        [JsonProperty("dataMaior", NullValueHandling = NullValueHandling.Ignore)]
        public DateTime? DataMaior { get; set; }

        [JsonProperty("success", NullValueHandling = NullValueHandling.Ignore)]
        public bool? Success { get; set; }

        [JsonProperty("erro", NullValueHandling = NullValueHandling.Ignore)]
        public string Erro { get; set; }

        [JsonProperty("ocorrencias", NullValueHandling = NullValueHandling.Ignore)]
        public List<Ocorrencia>? Ocorrencias { get; set; }
    }
}
