/*
 * Json.NET shapes for an open-banking event notification and the parties it names.
 * OpenBankingBarcodeModel is the envelope: environment, event times and type, identifier fields
 * and a target reference with its data. The beneficiary, customer and receiver models each map a
 * party's document, document type and legal name, and the beneficiary adds account and branch
 * codes.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Financeiro.OpenBanking
{
    public class OpenBankingBarcodeModel
    {
        [JsonProperty("env")]
        public string Env { get; set; }

        /// <summary>
        /// Nullable, so an absent or null timestamp binds to null instead of failing or taking a
        /// default value.
        /// </summary>
        [JsonProperty("event_happened_at")]
        public DateTime? EventHappenedAt { get; set; }

        [JsonProperty("event_notified_at")]
        public DateTime? EventNotifiedAt { get; set; }

        [JsonProperty("event_type")]
        public string? EventType { get; set; }

        /// <summary>
        /// Bound as int, so the JSON value must be a whole number within int range or Json.NET
        /// throws while deserializing; Nbf follows the same rule.
        /// </summary>
        [JsonProperty("iat")]
        public int Iat { get; set; }

        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("jti")]
        public string Jti { get; set; }

        [JsonProperty("nbf")]
        public int Nbf { get; set; }

        [JsonProperty("target_data")]
        public TargetDataModel? TargetData { get; set; }

        [JsonProperty("target_detail_uri")]
        public string? TargetDetailUri { get; set; }

        [JsonProperty("target_id")]
        public string? TargetId { get; set; }

        [JsonProperty("target_type")]
        public string? TargetType { get; set; }
    }

    public class BeneficiaryBarcodeModel
    {
        [JsonProperty("account_code")]
        public string AccountCode { get; set; }

        [JsonProperty("branch_code")]
        public string BranchCode { get; set; }

        [JsonProperty("document")]
        public string Document { get; set; }

        [JsonProperty("document_type")]
        public string DocumentType { get; set; }

        [JsonProperty("legal_name")]
        public string LegalName { get; set; }

        [JsonProperty("trade_name")]
        public string TradeName { get; set; }
    }

    public class CustomerBarcodeModel
    {
        [JsonProperty("document")]
        public string Document { get; set; }

        [JsonProperty("document_type")]
        public string DocumentType { get; set; }

        [JsonProperty("legal_name")]
        public string LegalName { get; set; }

        /// <summary>
        /// Typed object, so any JSON token, including null or a nested object, binds without a type
        /// error; the caller has to check its runtime type before use.
        /// </summary>
        [JsonProperty("trade_name")]
        public object TradeName { get; set; }
    }

    public class ReceiverBarcodeModel
    {
        [JsonProperty("document")]
        public string Document { get; set; }

        [JsonProperty("document_type")]
        public string DocumentType { get; set; }

        [JsonProperty("legal_name")]
        public string LegalName { get; set; }
    }
}
