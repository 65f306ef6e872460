/*
 * Sent-event body inside Event; its ten fields reappear with the same keys at the start of
 * InfRetEvent, which adds response-side fields.
 */
using System;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Fabrica.Renault.RenIntegracaoLgpdDmsdiCanceledInvoiceModel
{
    public class InfEvent
    {
        [JsonProperty("kInv")]
        public string KInv { get; set; }

        [JsonProperty("cnpj")]
        public string Cnpj { get; set; }

        [JsonProperty("cPart")]
        public string CPart { get; set; }

        [JsonProperty("detEvent")]
        public DetEvent DetEvent { get; set; }

        /// <summary>
        /// Nullable, so a JSON null or a missing dtEvent gives null here instead of the exception
        /// or DateTime.MinValue the InfRetEvent field gives.
        /// </summary>
        [JsonProperty("dtEvent")]
        public DateTime? DtEvent { get; set; }

        /// <summary>
        /// Key is "Id" with a capital I, unlike the camelCase keys around it, and is written out
        /// exactly so.
        /// </summary>
        [JsonProperty("Id")]
        public string Id { get; set; }

        [JsonProperty("nSeqEvent")]
        public string NSeqEvent { get; set; }

        [JsonProperty("tpAmb")]
        public string TpAmb { get; set; }

        [JsonProperty("tpEvent")]
        public string TpEvent { get; set; }

        [JsonProperty("verEvent")]
        public string VerEvent { get; set; }
    }
}
