/*
 * Models an internal cash-out notification for Newtonsoft.Json, shaped like the external one but
 * with a smaller target. OpenBankingCashOutInternalModel wraps CashOutInternalTargetData, whose
 * target nests CashOutInternalTarget with only an account code and an entity name. The target data
 * also maps flat keys, target_account_code and target_account_owner_name. Those flat keys and the
 * nested path are mapped independently, and either may be null.
 */
using System;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Financeiro.OpenBanking
{
    public class CashOutInternalAccount
    {
        [JsonProperty("account_code")]
        public string AccountCode { get; set; }
    }

    public class CashOutInternalEntity
    {
        [JsonProperty("name")]
        public string Name { get; set; }
    }

    public class CashOutInternalTarget
    {
        [JsonProperty("account")]
        public CashOutInternalAccount Account { get; set; }

        [JsonProperty("entity")]
        public CashOutInternalEntity Entity { get; set; }
    }

    public class CashOutInternalTargetData
    {
        [JsonProperty("account_id")]
        public string AccountId { get; set; }

        [JsonProperty("amount")]
        public int Amount { get; set; }

        [JsonProperty("approval_expired_at")]
        public DateTime? ApprovalExpiredAt { get; set; }

        [JsonProperty("approved_at")]
        public DateTime? ApprovedAt { get; set; }

        [JsonProperty("approved_by")]
        public string ApprovedBy { get; set; }

        /// <summary>
        /// Typed object, so a batch id arrives as whatever token the JSON holds, whether null, a
        /// boxed primitive or a JObject.
        /// </summary>
        [JsonProperty("batch_id")]
        public object BatchId { get; set; }

        [JsonProperty("cancelled_at")]
        public DateTime? CancelledAt { get; set; }

        [JsonProperty("cancelled_by")]
        public string CancelledBy { get; set; }

        [JsonProperty("created_at")]
        public DateTime? CreatedAt { get; set; }

        [JsonProperty("created_by")]
        public string CreatedBy { get; set; }

        /// <summary>
        /// Free text. Unlike the external model, this target data has a description but no fee
        /// metadata, idempotency key or refund fields.
        /// </summary>
        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("failed_at")]
        public DateTime? FailedAt { get; set; }

        [JsonProperty("failure_reason_code")]
        public object FailureReasonCode { get; set; }

        [JsonProperty("failure_reason_description")]
        public object FailureReasonDescription { get; set; }

        /// <summary>
        /// Non-nullable int, so a missing key gives 0 and a JSON null throws.
        /// </summary>
        [JsonProperty("fee")]
        public int Fee { get; set; }

        [JsonProperty("finished_at")]
        public DateTime? FinishedAt { get; set; }

        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("rejected_at")]
        public DateTime? RejectedAt { get; set; }

        [JsonProperty("rejected_by")]
        public string RejectedBy { get; set; }

        /// <summary>
        /// A single scheduled_to timestamp rather than the requested and effective pair of the
        /// external model, and it is null when no schedule was sent.
        /// </summary>
        [JsonProperty("scheduled_to")]
        public DateTime? ScheduledTo { get; set; }

        [JsonProperty("settled_at")]
        public DateTime? SettledAt { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("target")]
        public CashOutInternalTarget Target { get; set; }

        /// <summary>
        /// Mapped from its own key, separate from Target.Account.AccountCode, and nothing here
        /// keeps the two equal.
        /// </summary>
        [JsonProperty("target_account_code")]
        public string TargetAccountCode { get; set; }

        [JsonProperty("target_account_owner_name")]
        public string TargetAccountOwnerName { get; set; }
    }

    public class OpenBankingCashOutInternalModel
    {
        [JsonProperty("env")]
        public string Env { get; set; }

        /// <summary>
        /// Envelope timestamps are nullable, so a null or missing key leaves null rather than
        /// failing the whole deserialization.
        /// </summary>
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

        [JsonProperty("jti")]
        public string Jti { get; set; }

        [JsonProperty("nbf")]
        public int Nbf { get; set; }

        [JsonProperty("target_data")]
        public CashOutInternalTargetData TargetData { get; set; }

        [JsonProperty("target_detail_uri")]
        public string TargetDetailUri { get; set; }

        [JsonProperty("target_id")]
        public string TargetId { get; set; }

        [JsonProperty("target_statement_uri")]
        public object TargetStatementUri { get; set; }

        [JsonProperty("target_type")]
        public string TargetType { get; set; }
    }
}
