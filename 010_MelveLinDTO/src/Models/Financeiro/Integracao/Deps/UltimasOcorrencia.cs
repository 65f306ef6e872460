/*
 * JSON model for one recorded occurrence that mixes registry-office, bank and cheque, and court
 * fields with informant, reason and city, while TipoOcorrencia holds its kind as text. Every field
 * ignores nulls, so an occurrence fills only the keys its JSON carries and the rest stay null.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace MelveLin.DTO.Models.Financeiro.Integracao.Deps
{
    public class UltimasOcorrencia
    {
        [JsonProperty(PropertyName = "cartorio", NullValueHandling = NullValueHandling.Ignore)]
        public string Cartorio { get; set; }

        [JsonProperty(PropertyName = "uf", NullValueHandling = NullValueHandling.Ignore)]
        public string Uf { get; set; }

        /// <summary>
        /// Data, DataOcorrencia and DataRegistro are DateTime?, so Json.NET parses their text as
        /// dates. Text it cannot read as a date makes deserialization throw.
        /// </summary>
        [JsonProperty(PropertyName = "data", NullValueHandling = NullValueHandling.Ignore)]
        public DateTime? Data { get; set; }

        /// <summary>
        /// Valor is a double, so amounts carry binary floating-point rounding.
        /// </summary>
        [JsonProperty(PropertyName = "valor", NullValueHandling = NullValueHandling.Ignore)]
        public double? Valor { get; set; }

        [JsonProperty(PropertyName = "banco", NullValueHandling = NullValueHandling.Ignore)]
        public string Banco { get; set; }

        [JsonProperty(PropertyName = "agencia", NullValueHandling = NullValueHandling.Ignore)]
        public string Agencia { get; set; }

        /// <summary>
        /// Cheques, ChequesInicial and ChequesFinal are plain strings, so cheque numbers keep
        /// leading zeros. No check links the two ends of a range.
        /// </summary>
        [JsonProperty(PropertyName = "cheques", NullValueHandling = NullValueHandling.Ignore)]
        public string Cheques { get; set; }

        [JsonProperty(PropertyName = "dataOcorrencia", NullValueHandling = NullValueHandling.Ignore)]
        public DateTime? DataOcorrencia { get; set; }

        [JsonProperty(PropertyName = "informante", NullValueHandling = NullValueHandling.Ignore)]
        public string Informante { get; set; }

        [JsonProperty(PropertyName = "chequesInicial", NullValueHandling = NullValueHandling.Ignore)]
        public string ChequesInicial { get; set; }

        [JsonProperty(PropertyName = "chequesFinal", NullValueHandling = NullValueHandling.Ignore)]
        public string ChequesFinal { get; set; }

        [JsonProperty(PropertyName = "dataRegistro", NullValueHandling = NullValueHandling.Ignore)]
        public DateTime? DataRegistro { get; set; }

        [JsonProperty(PropertyName = "motivo", NullValueHandling = NullValueHandling.Ignore)]
        public string Motivo { get; set; }

        [JsonProperty(PropertyName = "cidade", NullValueHandling = NullValueHandling.Ignore)]
        public string Cidade { get; set; }

        /// <summary>
        /// TipoOcorrencia is free text, and no enum restricts its values.
        /// </summary>
        [JsonProperty(PropertyName = "tipoOcorrencia", NullValueHandling = NullValueHandling.Ignore)]
        public string TipoOcorrencia { get; set; }

        [JsonProperty(PropertyName = "vara", NullValueHandling = NullValueHandling.Ignore)]
        public string Vara { get; set; }

        [JsonProperty(PropertyName = "processo", NullValueHandling = NullValueHandling.Ignore)]
        public string Processo { get; set; }
    }
}
