/*
 * Maps the payment-finished event payload, keyed in snake_case through JsonProperty, and declares
 * the BarcodeDetails, Discount and Details types that the failed-payment model also uses.
 * OpenBankingPaymentFinishedModel wraps a TargetData, which nests BarcodeDetails and Details, and
 * Details holds a list of Discount. The event timestamps, created_at and finished_at are
 * non-nullable DateTime here, so an explicit null fails deserialization and an absent key leaves
 * DateTime.MinValue. Timestamps for stages that did not occur are typed object.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Financeiro.OpenBanking
{
    /// <summary>
    /// An envelope with the same shape as the failed model, except that both event timestamps are
    /// non-nullable and target_data maps to TargetData.
    /// </summary>
    public class OpenBankingPaymentFinishedModel
    {
        [JsonProperty("env")]
        public string Env { get; set; }

        [JsonProperty("event_happened_at")]
        public DateTime EventHappenedAt { get; set; }

        [JsonProperty("event_notified_at")]
        public DateTime EventNotifiedAt { get; set; }

        [JsonProperty("event_type")]
        public string EventType { get; set; }

        /// <summary>
        /// iat and nbf are Int32, so an explicit null or a value outside the Int32 range fails
        /// deserialization.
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
        public TargetData TargetData { get; set; }

        [JsonProperty("target_detail_uri")]
        public string TargetDetailUri { get; set; }

        [JsonProperty("target_id")]
        public string TargetId { get; set; }

        /// <summary>
        /// Typed object, so Newtonsoft stores null, a primitive, or a JToken for objects and
        /// arrays, depending on the payload.
        /// </summary>
        [JsonProperty("target_statement_uri")]
        public object TargetStatementUri { get; set; }

        [JsonProperty("target_type")]
        public string TargetType { get; set; }
    }
    /// <summary>
    /// A barcode summary shared by both payment models; only face_value is numeric, and every other
    /// field is kept as text, including the expiration date.
    /// </summary>
    public class BarcodeDetails
    {
        [JsonProperty("bank_code")]
        public string BankCode { get; set; }

        [JsonProperty("bank_name")]
        public string BankName { get; set; }

        [JsonProperty("barcode")]
        public string Barcode { get; set; }

        [JsonProperty("expiration_date")]
        public string ExpirationDate { get; set; }

        [JsonProperty("face_value")]
        public int FaceValue { get; set; }

        [JsonProperty("writable_line")]
        public string WritableLine { get; set; }
    }

    /// <summary>
    /// A discount maps only its date, typed object, so its runtime type depends on the token and on
    /// the reader's date settings.
    /// </summary>
    public class Discount
    {
        [JsonProperty("date")]
        public object Date { get; set; }
    }

    /// <summary>
    /// A detail record in which every int field is int? and accepts_partial_payment is bool?, so a
    /// JSON null leaves them null instead of failing. Dates such as fine_date and settlement_date
    /// are typed object.
    /// </summary>
    public class Details
    {
        [JsonProperty("accepts_partial_payment")]
        public bool? AcceptsPartialPayment { get; set; }

        [JsonProperty("bank_name")]
        public object BankName { get; set; }

        [JsonProperty("barcode")]
        public string Barcode { get; set; }

        [JsonProperty("discount_value")]
        public int? DiscountValue { get; set; }

        [JsonProperty("discounts")]
        public List<Discount> Discounts { get; set; }

        /// <summary>
        /// int? here, while DetailsPaymentFailed keeps this field as object.
        /// </summary>
        [JsonProperty("divergent_amount_auth_type")]
        public int? DivergentAmountAuthType { get; set; }

        [JsonProperty("document_payment_type")]
        public string DocumentPaymentType { get; set; }

        [JsonProperty("document_type")]
        public string DocumentType { get; set; }

        [JsonProperty("expiration_date")]
        public string ExpirationDate { get; set; }

        [JsonProperty("face_value")]
        public int? FaceValue { get; set; }

        [JsonProperty("fine_date")]
        public object FineDate { get; set; }

        [JsonProperty("fine_value")]
        public int? FineValue { get; set; }

        [JsonProperty("interest_date")]
        public object InterestDate { get; set; }

        [JsonProperty("interest_value")]
        public int? InterestValue { get; set; }

        [JsonProperty("max_value")]
        public int? MaxValue { get; set; }

        [JsonProperty("min_value")]
        public int? MinValue { get; set; }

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
        public object SettlementDate { get; set; }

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

        [JsonProperty("updatable_value")]
        public object UpdatableValue { get; set; }

        [JsonProperty("value")]
        public int? Value { get; set; }

        [JsonProperty("writable_line")]
        public string WritableLine { get; set; }
    }

    /// <summary>
    /// A payment record as delivered on completion: created_at and finished_at are non-nullable
    /// DateTime and approved_at is DateTime?. The other lifecycle timestamps and every failure or
    /// refund reason are object.
    /// </summary>
    public class TargetData
    {
        [JsonProperty("account_id")]
        public string AccountId { get; set; }

        /// <summary>
        /// amount and fee are Int32: an absent key reads 0 and an explicit null throws.
        /// </summary>
        [JsonProperty("amount")]
        public int Amount { get; set; }

        [JsonProperty("approval_expired_at")]
        public object ApprovalExpiredAt { get; set; }

        [JsonProperty("approved_at")]
        public DateTime? ApprovedAt { get; set; }

        [JsonProperty("approved_by")]
        public string ApprovedBy { get; set; }

        [JsonProperty("barcode")]
        public string Barcode { get; set; }

        [JsonProperty("barcode_details")]
        public BarcodeDetails BarcodeDetails { get; set; }

        [JsonProperty("cancelled_at")]
        public object CancelledAt { get; set; }

        /// <summary>
        /// cancelled_by and rejected_by are object, unlike approved_by and created_by, which are
        /// strings.
        /// </summary>
        [JsonProperty("cancelled_by")]
        public object CancelledBy { get; set; }

        [JsonProperty("created_at")]
        public DateTime CreatedAt { get; set; }

        [JsonProperty("created_by")]
        public string CreatedBy { get; set; }

        /// <summary>
        /// This same Details class also backs the details key of TargetDataPaymentFailed.
        /// </summary>
        [JsonProperty("details")]
        public Details Details { get; set; }

        [JsonProperty("failed_at")]
        public object FailedAt { get; set; }

        [JsonProperty("failure_reason_code")]
        public object FailureReasonCode { get; set; }

        [JsonProperty("failure_reason_description")]
        public object FailureReasonDescription { get; set; }

        [JsonProperty("fee")]
        public int Fee { get; set; }

        [JsonProperty("finished_at")]
        public DateTime FinishedAt { get; set; }

        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("idempotency_key")]
        public string IdempotencyKey { get; set; }

        [JsonProperty("refund_reason_code")]
        public object RefundReasonCode { get; set; }

        [JsonProperty("refund_reason_description")]
        public object RefundReasonDescription { get; set; }

        [JsonProperty("refunded_at")]
        public object RefundedAt { get; set; }

        [JsonProperty("rejected_at")]
        public object RejectedAt { get; set; }

        [JsonProperty("rejected_by")]
        public object RejectedBy { get; set; }

        [JsonProperty("request_id")]
        public string RequestId { get; set; }

        [JsonProperty("scheduled_to")]
        public object ScheduledTo { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("writable_line")]
        public string WritableLine { get; set; }
    }
}
