/*
 * Receives the reply to a payment creation request, mapping each snake_case key to a property
 * through JsonProperty. Most lifecycle timestamps are kept as plain strings, and only ScheduledTo
 * is read as a DateTime?, so code that compares these dates must parse the string fields itself.
 */
using System;
using Newtonsoft.Json;

/// <summary>
/// Model criado para receber os dados da Criação de pagamento Stone Open Banking
/// https://docs.openbanking.stone.com.br/pt-br/reference/payments_post_payments
/// </summary>
namespace MelveLin.DTO.Responses.OpenBanking
{
    public class CriacaoPagamentoOpenBankingResponse
    {
        [JsonProperty("account_id")]
        public string AccountId { get; set; }

        /// <summary>
        /// Amount and Fee are int: an absent key leaves 0, and a JSON null for either fails
        /// deserialization of the whole reply.
        /// </summary>
        [JsonProperty("amount")]
        public int Amount { get; set; }

        [JsonProperty("approval_expired_at")]
        public string ApprovalExpiredAt { get; set; }

        [JsonProperty("approved_at")]
        public string ApprovedAt { get; set; }

        [JsonProperty("approved_by")]
        public string ApprovedBy { get; set; }

        [JsonProperty("barcode")]
        public string Barcode { get; set; }

        [JsonProperty("cancelled_at")]
        public string CancelledAt { get; set; }

        [JsonProperty("created_at")]
        public string CreatedAt { get; set; }

        [JsonProperty("created_by")]
        public string CreatedBy { get; set; }

        /// <summary>
        /// Typed as object, so Newtonsoft keeps whatever JSON shape arrives (a JObject, JArray or
        /// primitive) without checking it; FailureReasonDescription is read the same way.
        /// </summary>
        [JsonProperty("details")]
        public object Details { get; set; }

        [JsonProperty("failed_at")]
        public string FailedAt { get; set; }

        [JsonProperty("failure_reason_code")]
        public string FailureReasonCode { get; set; }

        [JsonProperty("failure_reason_description")]
        public object FailureReasonDescription { get; set; }

        [JsonProperty("fee")]
        public int Fee { get; set; }

        [JsonProperty("finished_at")]
        public string FinishedAt { get; set; }

        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("refunded_at")]
        public string RefundedAt { get; set; }

        [JsonProperty("rejected_at")]
        public string RejectedAt { get; set; }

        /// <summary>
        /// Nullable, so a payment that carries no schedule keeps null here.
        /// </summary>
        [JsonProperty("scheduled_to")]
        public DateTime? ScheduledTo { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("writable_line")]
        public string WritableLine { get; set; }
    }
}
