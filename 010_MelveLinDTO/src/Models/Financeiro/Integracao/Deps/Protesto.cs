/*
 * Maps protest data from JSON. Protesto is a single dated amount. Protestos is the summary, with
 * an outcome flag, message, total count and amount, first and last dates, a status text, and lists
 * of Cartorio and UltimasOcorrencia entries. Every property is nullable and skipped on
 * serialization when null, and Newtonsoft.Json parses the date keys into DateTime.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;


namespace MelveLin.DTO.Models.Financeiro.Integracao.Deps
{
    public class Protesto
    {

        [JsonProperty("data", NullValueHandling = NullValueHandling.Ignore)]
        public DateTime? Data { get; set; }

        [JsonProperty("valor", NullValueHandling = NullValueHandling.Ignore)]
        public double? Valor { get; set; }
    }

    public class Protestos
    {

        /// <summary>
        /// Bound to the key spelled sucess, like ParticipacaoEmpresa and unlike the success key of
        /// QuadroSocietarioV2 and Pessoa.
        /// </summary>
        [JsonProperty("sucess", NullValueHandling = NullValueHandling.Ignore)]
        public bool? Sucess { get; set; }

        [JsonProperty("message", NullValueHandling = NullValueHandling.Ignore)]
        public string Message { get; set; }

        [JsonProperty("quantidadeTotal", NullValueHandling = NullValueHandling.Ignore)]
        public int? QuantidadeTotal { get; set; }

        [JsonProperty("valorTotal", NullValueHandling = NullValueHandling.Ignore)]
        public double? ValorTotal { get; set; }

        [JsonProperty("dataPrimeiro", NullValueHandling = NullValueHandling.Ignore)]
        public DateTime? DataPrimeiro { get; set; }

        [JsonProperty("dataUltimo", NullValueHandling = NullValueHandling.Ignore)]
        public DateTime? DataUltimo { get; set; }

        [JsonProperty("situacao", NullValueHandling = NullValueHandling.Ignore)]
        public string Situacao { get; set; }

        [JsonProperty("cartorios", NullValueHandling = NullValueHandling.Ignore)]
        public List<Cartorio> Cartorios { get; set; }

        [JsonProperty("ultimasOcorrencias", NullValueHandling = NullValueHandling.Ignore)]
        public List<UltimasOcorrencia> UltimasOcorrencias { get; set; }
    }
}
