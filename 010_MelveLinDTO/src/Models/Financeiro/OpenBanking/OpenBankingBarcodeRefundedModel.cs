/*
 * Maps a flat JSON object about a refunded barcode payment onto typed properties with
 * Newtonsoft.Json. Each JsonProperty attribute binds one snake_case key to one property, and the
 * type has no behavior of its own.
 */
using System;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Financeiro.OpenBanking
{
    public class OpenBankingBarcodeRefundedModel
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("amount")]
        public int Amount { get; set; }

        [JsonProperty("barcode")]
        public string Barcode { get; set; }

        /// <summary>
        /// Non-nullable DateTime, like ReceivedAt and EventHappenedAt, so a missing key leaves
        /// DateTime.MinValue and an explicit JSON null makes Newtonsoft.Json throw during
        /// deserialization.
        /// </summary>
        [JsonProperty("failed_at")]
        public DateTime FailedAt { get; set; }

        [JsonProperty("account_id")]
        public string AccountId { get; set; }

        [JsonProperty("event_type")]
        public string EventType { get; set; }

        [JsonProperty("received_at")]
        public DateTime ReceivedAt { get; set; }

        /// <summary>
        /// Kept as a string rather than a DateTime, so this type does not parse it and any date
        /// handling is left to whoever reads the property.
        /// </summary>
        [JsonProperty("movement_date")]
        public string MovementDate { get; set; }

        [JsonProperty("receiver_ispb")]
        public string ReceiverIspb { get; set; }

        [JsonProperty("refund_reason")]
        public string RefundReason { get; set; }

        [JsonProperty("capture_medium")]
        public string CaptureMedium { get; set; }

        [JsonProperty("cpf_cnpj_payer")]
        public string CpfCnpjPayer { get; set; }

        [JsonProperty("receiver_compe")]
        public string ReceiverCompe { get; set; }

        [JsonProperty("capture_channel")]
        public string CaptureChannel { get; set; }

        [JsonProperty("event_happened_at")]
        public DateTime EventHappenedAt { get; set; }

        [JsonProperty("capture_branch_code")]
        public string CaptureBranchCode { get; set; }

        [JsonProperty("operational_discharge_type")]
        public string OperationalDischargeType { get; set; }

    }
}
