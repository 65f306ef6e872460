/*
 * Top-level JSON body for a canceled-invoice message: four identifying strings, the nested Invoice
 * → ProcEventInvoice → Event/RetEvent chain, and a timestamp.
 */
using System;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Fabrica.Renault.RenIntegracaoLgpdDmsdiCanceledInvoiceModel
{
    public class CanceledInvoiceRequest
    {
        [JsonProperty("birCnpj")]
        public string BirCnpj { get; set; }

        [JsonProperty("parentCnpj")]
        public string ParentCnpj { get; set; }

        [JsonProperty("birCode")]
        public string BirCode { get; set; }

        [JsonProperty("parentBirCode")]
        public string ParentBirCode { get; set; }

        [JsonProperty("invoice")]
        public Invoice Invoice { get; set; }

        /// <summary>
        /// Filled with local DateTime.Now at construction; deserialization overwrites it only when
        /// the key is present, so a missing key keeps the construction time.
        /// </summary>
        [JsonProperty("timestamp")]
        public DateTime Timestamp { get; set; } = DateTime.Now;
    }
}
