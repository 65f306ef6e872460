/*
 * Models an outbound transfer to an external account for Newtonsoft.Json.
 * OpenBankingCashOutExternalModel is the event envelope, and its target_data maps to
 * CashOutExternalTargetData. That type tracks the transfer through a status string and one
 * nullable timestamp per stage. Its target nests CashOutExternalTarget, which holds the receiving
 * CashOutExternalAccount and CashOutExternalEntity. Only the top type needs to be deserialized,
 * because the nested ones are filled through its properties.
 */
using System;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Financeiro.OpenBanking
{
    /// <summary>
    /// Every field is a string, so a code sent as a JSON string keeps any leading zeros.
    /// </summary>
    public class CashOutExternalAccount
    {
        [JsonProperty("account_code")]
        public string AccountCode { get; set; }

        [JsonProperty("account_type")]
        public string AccountType { get; set; }

        [JsonProperty("branch_code")]
        public string BranchCode { get; set; }

        [JsonProperty("institution_code")]
        public string InstitutionCode { get; set; }

        [JsonProperty("institution_ispb")]
        public string InstitutionIspb { get; set; }

        [JsonProperty("institution_name")]
        public string InstitutionName { get; set; }

        [JsonProperty("institution_number_code")]
        public string InstitutionNumberCode { get; set; }
    }

    public class CashOutExternalEntity
    {
        /// <summary>
        /// Cpf and Document are separate keys, and each may be present or null independently; this
        /// type does not reconcile them.
        /// </summary>
        [JsonProperty("cpf")]
        public string Cpf { get; set; }

        [JsonProperty("document")]
        public string Document { get; set; }

        [JsonProperty("document_type")]
        public string DocumentType { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }
    }

    public class CashOutExternalTarget
    {
        [JsonProperty("account")]
        public CashOutExternalAccount Account { get; set; }

        [JsonProperty("entity")]
        public CashOutExternalEntity Entity { get; set; }
    }

    public class CashOutExternalTargetData
    {
        [JsonProperty("account_id")]
        public string AccountId { get; set; }

        [JsonProperty("amount")]
        public int Amount { get; set; }

        /// <summary>
        /// Each lifecycle timestamp here is DateTime?, so a stage with no value reads as null
        /// rather than DateTime.MinValue; test HasValue before formatting or comparing.
        /// </summary>
        [JsonProperty("approval_expired_at")]
        public DateTime? ApprovalExpiredAt { get; set; }

        [JsonProperty("approved_at")]
        public DateTime? ApprovedAt { get; set; }

        [JsonProperty("approved_by")]
        public string ApprovedBy { get; set; }

        [JsonProperty("cancelled_at")]
        public DateTime? CancelledAt { get; set; }

        [JsonProperty("cancelled_by")]
        public string CancelledBy { get; set; }

        [JsonProperty("created_at")]
        public DateTime? CreatedAt { get; set; }

        [JsonProperty("created_by")]
        public string CreatedBy { get; set; }

        /// <summary>
        /// Non-nullable bool, so a missing key reads as false and an explicit JSON null throws
        /// during deserialization.
        /// </summary>
        [JsonProperty("delayed_to_next_business_day")]
        public bool DelayedToNextBusinessDay { get; set; }

        [JsonProperty("failed_at")]
        public DateTime? FailedAt { get; set; }

        /// <summary>
        /// The failure and refund reasons, FeeMetadata and IdempotencyKey are typed object. They
        /// hold whatever token arrives, whether null, a boxed primitive or a JObject, and need
        /// conversion before use.
        /// </summary>
        [JsonProperty("failure_reason_code")]
        public object FailureReasonCode { get; set; }

        [JsonProperty("failure_reason_description")]
        public object FailureReasonDescription { get; set; }

        /// <summary>
        /// Plain int like Amount, so a missing key gives 0 and a zero fee cannot be told apart from
        /// an absent one.
        /// </summary>
        [JsonProperty("fee")]
        public int Fee { get; set; }

        [JsonProperty("fee_metadata")]
        public object FeeMetadata { get; set; }

        [JsonProperty("finished_at")]
        public DateTime? FinishedAt { get; set; }

        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("idempotency_key")]
        public object IdempotencyKey { get; set; }

        [JsonProperty("refund_reason_code")]
        public object RefundReasonCode { get; set; }

        [JsonProperty("refund_reason_description")]
        public object RefundReasonDescription { get; set; }

        [JsonProperty("refunded_at")]
        public DateTime? RefundedAt { get; set; }

        [JsonProperty("rejected_at")]
        public DateTime? RejectedAt { get; set; }

        [JsonProperty("rejected_by")]
        public string RejectedBy { get; set; }

        [JsonProperty("request_id")]
        public string RequestId { get; set; }

        /// <summary>
        /// The requested and effective schedule times are separate nullable fields, and each is
        /// null when its key is absent or null.
        /// </summary>
        [JsonProperty("scheduled_to_effective")]
        public DateTime? ScheduledToEffective { get; set; }

        [JsonProperty("scheduled_to_requested")]
        public DateTime? ScheduledToRequested { get; set; }

        [JsonProperty("settled_at")]
        public DateTime? SettledAt { get; set; }

        /// <summary>
        /// Free-form string, and no enum constrains which states may appear.
        /// </summary>
        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("target")]
        public CashOutExternalTarget Target { get; set; }
    }

    public class OpenBankingCashOutExternalModel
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

        [JsonProperty("jti")]
        public string Jti { get; set; }

        [JsonProperty("nbf")]
        public int Nbf { get; set; }

        [JsonProperty("target_data")]
        public CashOutExternalTargetData TargetData { get; set; }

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
