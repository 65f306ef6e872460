/*
 * Returned-event body inside RetEvent: the same ten keys as InfEvent plus recipient, status,
 * registration and protocol fields. Values other than the two dates stay strings, so they pass
 * through as written.
 */
using System;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Fabrica.Renault.RenIntegracaoLgpdDmsdiCanceledInvoiceModel
{
    public class InfRetEvent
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
        /// Non-nullable: a missing key leaves DateTime.MinValue and a JSON null throws during
        /// deserialization, unlike InfEvent.DtEvent.
        /// </summary>
        [JsonProperty("dtEvent")]
        public DateTime DtEvent { get; set; }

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

        /// <summary>
        /// CnpjDest and CpfDest are separate keys; under default settings an unset one is
        /// serialized as null rather than omitted.
        /// </summary>
        [JsonProperty("cnpjDest")]
        public string CnpjDest { get; set; }

        [JsonProperty("cpfDest")]
        public string CpfDest { get; set; }

        [JsonProperty("cStat")]
        public string CStat { get; set; }

        /// <summary>
        /// Same non-nullable rule as DtEvent: missing gives DateTime.MinValue, null throws.
        /// </summary>
        [JsonProperty("dtRegEvent")]
        public DateTime DtRegEvent { get; set; }

        [JsonProperty("nProt")]
        public string NProt { get; set; }

        [JsonProperty("verAplic")]
        public string VerAplic { get; set; }

        [JsonProperty("xMotive")]
        public string XMotive { get; set; }

        [JsonProperty("xEvent")]
        public string XEvent { get; set; }

        [JsonProperty("emailDest")]
        public string EmailDest { get; set; }
    }
}
