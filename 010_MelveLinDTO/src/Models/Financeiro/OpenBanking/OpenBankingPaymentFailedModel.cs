/*
 * Maps a payment-failed event payload with snake_case keys onto C# properties through JsonProperty
 * attributes. OpenBankingPaymentFailedModel is the envelope, and its target_data holds a
 * TargetDataPaymentFailed. That type reuses the BarcodeDetails and Details types declared
 * alongside the finished-payment model and adds EffectivePayerPaymentFailed. Timestamps are
 * DateTime?, so a null or absent value stays null, while amounts are plain int. Properties typed
 * object accept whatever JSON token arrives, so readers must check the runtime type before using
 * them.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Financeiro.OpenBanking
{
    /// <summary>
    /// Barcode payment details with non-nullable ints for the money fields and DateTime? for the
    /// fine, interest and settlement dates. Newtonsoft throws on a JSON null in any of the int
    /// fields, unlike the int? fields in Details.
    /// </summary>
    public class DetailsPaymentFailed
    {
        [JsonProperty("accepts_partial_payment")]
        public bool AcceptsPartialPayment { get; set; }

        [JsonProperty("bank_code")]
        public string BankCode { get; set; }

        [JsonProperty("bank_ispb")]
        public string BankIspb { get; set; }

        [JsonProperty("bank_name")]
        public string BankName { get; set; }

        [JsonProperty("barcode")]
        public string Barcode { get; set; }

        [JsonProperty("discount_value")]
        public int DiscountValue { get; set; }

        [JsonProperty("discounts")]
        public List<Discount> Discounts { get; set; }

        /// <summary>
        /// Because the type is object, Newtonsoft fills it with a primitive for a scalar token and
        /// a JToken for an object or array, so its shape is only known at run time.
        /// </summary>
        [JsonProperty("divergent_amount_auth_type")]
        public object DivergentAmountAuthType { get; set; }

        [JsonProperty("document_payment_type")]
        public string DocumentPaymentType { get; set; }

        [JsonProperty("document_type")]
        public string DocumentType { get; set; }

        [JsonProperty("expiration_date")]
        public string ExpirationDate { get; set; }

        /// <summary>
        /// face_value, value, min_value and max_value are Int32, so a JSON number above
        /// Int32.MaxValue makes deserialization fail.
        /// </summary>
        [JsonProperty("face_value")]
        public int FaceValue { get; set; }

        [JsonProperty("fine_date")]
        public DateTime? FineDate { get; set; }

        [JsonProperty("fine_value")]
        public int FineValue { get; set; }

        [JsonProperty("interest_date")]
        public DateTime? InterestDate { get; set; }

        [JsonProperty("interest_value")]
        public int InterestValue { get; set; }

        [JsonProperty("max_value")]
        public int MaxValue { get; set; }

        [JsonProperty("min_value")]
        public int MinValue { get; set; }

        [JsonProperty("number_of_partials")]
        public object NumberOfPartials { get; set; }

        [JsonProperty("payer_cpf_cnpj")]
        public string PayerCpfCnpj { get; set; }

        [JsonProperty("payer_legal_name")]
        public string PayerLegalName { get; set; }

        [JsonProperty("payer_trade_name")]
        public string PayerTradeName { get; set; }

        [JsonProperty("payment_end_time")]
        public object PaymentEndTime { get; set; }

        [JsonProperty("payment_limit_date")]
        public string PaymentLimitDate { get; set; }

        [JsonProperty("payment_start_time")]
        public object PaymentStartTime { get; set; }

        [JsonProperty("recipient_cpf_cnpj")]
        public string RecipientCpfCnpj { get; set; }

        [JsonProperty("recipient_name")]
        public string RecipientName { get; set; }

        [JsonProperty("settlement_date")]
        public DateTime? SettlementDate { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("total_added_value")]
        public object TotalAddedValue { get; set; }

        [JsonProperty("total_discounted_value")]
        public object TotalDiscountedValue { get; set; }

        [JsonProperty("unpayable_reason_code")]
        public object UnpayableReasonCode { get; set; }

        [JsonProperty("unpayable_reason_description")]
        public object UnpayableReasonDescription { get; set; }

        [JsonProperty("unpayable_reason_details")]
        public object UnpayableReasonDetails { get; set; }

        [JsonProperty("updatable_value")]
        public object UpdatableValue { get; set; }

        [JsonProperty("value")]
        public int Value { get; set; }

        [JsonProperty("writable_line")]
        public string WritableLine { get; set; }
    }

    /// <summary>
    /// Only the date of a discount is mapped; under default Newtonsoft settings, any other keys in
    /// the discount object are ignored.
    /// </summary>
    public class DiscountPaymentFailed
    {
        [JsonProperty("date")]
        public DateTime? Date { get; set; }
    }

    /// <summary>
    /// Identifies who actually paid: the document string, its document type and the legal name.
    /// </summary>
    public class EffectivePayerPaymentFailed
    {
        [JsonProperty("document")]
        public string Document { get; set; }

        [JsonProperty("document_type")]
        public string DocumentType { get; set; }

        [JsonProperty("legal_name")]
        public string LegalName { get; set; }
    }

    /// <summary>
    /// The event envelope, holding metadata such as env, the event type and timestamps, plus the
    /// target identifiers and target_data.
    /// </summary>
    public class OpenBankingPaymentFailedModel
    {
        [JsonProperty("env")]
        public string Env { get; set; }

        [JsonProperty("event_happened_at")]
        public DateTime? EventHappenedAt { get; set; }

        [JsonProperty("event_notified_at")]
        public DateTime? EventNotifiedAt { get; set; }

        [JsonProperty("event_type")]
        public string EventType { get; set; }

        /// <summary>
        /// iat and nbf are Int32, so a JSON null or a number outside the Int32 range fails
        /// deserialization instead of defaulting.
        /// </summary>
        [JsonProperty("iat")]
        public int Iat { get; set; }

        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("jti")]
        public string Jti { get; set; }

        [JsonProperty("nbf")]
        public int Nbf { get; set; }

        /// <summary>
        /// Deserialized as TargetDataPaymentFailed, the failure-specific shape declared below.
        /// </summary>
        [JsonProperty("target_data")]
        public TargetDataPaymentFailed TargetData { get; set; }

        [JsonProperty("target_detail_uri")]
        public string TargetDetailUri { get; set; }

        [JsonProperty("target_id")]
        public string TargetId { get; set; }

        [JsonProperty("target_statement_uri")]
        public object TargetStatementUri { get; set; }

        [JsonProperty("target_type")]
        public string TargetType { get; set; }
    }

    /// <summary>
    /// A payment record in its failed state: the failure reason code and description are strings,
    /// and every lifecycle timestamp is DateTime?, so stages that never happened deserialize as
    /// null.
    /// </summary>
    public class TargetDataPaymentFailed
    {
        [JsonProperty("account_id")]
        public string AccountId { get; set; }

        /// <summary>
        /// amount and fee are non-nullable ints: they read 0 when the key is absent and throw on an
        /// explicit null.
        /// </summary>
        [JsonProperty("amount")]
        public int Amount { get; set; }

        [JsonProperty("approval_expired_at")]
        public DateTime? ApprovalExpiredAt { get; set; }

        [JsonProperty("approved_at")]
        public DateTime? ApprovedAt { get; set; }

        [JsonProperty("approved_by")]
        public string ApprovedBy { get; set; }

        [JsonProperty("barcode")]
        public string Barcode { get; set; }

        [JsonProperty("barcode_details")]
        public BarcodeDetails BarcodeDetails { get; set; }

        [JsonProperty("cancelled_at")]
        public DateTime? CancelledAt { get; set; }

        [JsonProperty("cancelled_by")]
        public string CancelledBy { get; set; }

        [JsonProperty("created_at")]
        public DateTime? CreatedAt { get; set; }

        [JsonProperty("created_by")]
        public string CreatedBy { get; set; }

        /// <summary>
        /// Uses the shared Details type with int? fields, so null money fields in the payload are
        /// tolerated here.
        /// </summary>
        [JsonProperty("details")]
        public Details Details { get; set; }

        [JsonProperty("effective_payer")]
        public EffectivePayerPaymentFailed EffectivePayer { get; set; }

        [JsonProperty("failed_at")]
        public DateTime? FailedAt { get; set; }

        [JsonProperty("failure_reason_code")]
        public string FailureReasonCode { get; set; }

        [JsonProperty("failure_reason_description")]
        public string FailureReasonDescription { get; set; }

        [JsonProperty("fee")]
        public int Fee { get; set; }

        [JsonProperty("finished_at")]
        public DateTime? FinishedAt { get; set; }

        [JsonProperty("id")]
        public string Id { get; set; }

        /// <summary>
        /// Typed object, unlike the string in the finished model's TargetData, so any JSON type is
        /// accepted.
        /// </summary>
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

        /// <summary>
        /// rejected_by is object here, while approved_by and cancelled_by are strings.
        /// </summary>
        [JsonProperty("rejected_by")]
        public object RejectedBy { get; set; }

        [JsonProperty("request_id")]
        public string RequestId { get; set; }

        [JsonProperty("scheduled_to")]
        public DateTime? ScheduledTo { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("writable_line")]
        public string WritableLine { get; set; }
    }
}
