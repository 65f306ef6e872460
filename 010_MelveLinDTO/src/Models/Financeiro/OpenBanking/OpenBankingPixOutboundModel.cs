/*
 * Maps two Pix outbound event envelopes whose snake_case keys are bound by JsonProperty. Both
 * carry the same envelope fields and deserialize target_data into the shared TargetDataModel type;
 * the payment-created variant adds only iat. Event timestamps are DateTime?, so null or missing
 * values stay null.
 */
using Newtonsoft.Json;
using System;

namespace MelveLin.DTO.Models.Financeiro.OpenBanking
{
    public class OpenBankingPixOutboundModel
    {
        [JsonProperty("env")]
        public string Env { get; set; }

        [JsonProperty("event_happened_at")]
        public DateTime? EventHappenedAt { get; set; }

        [JsonProperty("event_notified_at")]
        public DateTime? EventNotifiedAt { get; set; }

        [JsonProperty("event_type")]
        public string EventType { get; set; }

        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("target_data")]
        public TargetDataModel TargetData { get; set; }

        [JsonProperty("target_detail_uri")]
        public string TargetDetailUri { get; set; }

        [JsonProperty("target_id")]
        public string TargetId { get; set; }

        [JsonProperty("target_type")]
        public string TargetType { get; set; }
    }

    /// <summary>
    /// Same as OpenBankingPixOutboundModel plus iat, an Int32 that throws on a JSON null or an
    /// out-of-range number.
    /// </summary>
    public class OpenBankingPixOutboundPaymentCreatedModel
    {
        [JsonProperty("env")]
        public string Env { get; set; }

        [JsonProperty("event_happened_at")]
        public DateTime? EventHappenedAt { get; set; }

        [JsonProperty("event_notified_at")]
        public DateTime? EventNotifiedAt { get; set; }

        [JsonProperty("event_type")]
        public string EventType { get; set; }

        [JsonProperty("iat")]
        public int Iat { get; set; }

        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("target_data")]
        public TargetDataModel TargetData { get; set; }

        [JsonProperty("target_detail_uri")]
        public string TargetDetailUri { get; set; }

        [JsonProperty("target_id")]
        public string TargetId { get; set; }

        [JsonProperty("target_type")]
        public string TargetType { get; set; }
    }
}
