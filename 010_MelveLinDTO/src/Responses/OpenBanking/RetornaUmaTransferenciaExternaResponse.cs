/*
 * Deserializes one outgoing transfer to another bank with Newtonsoft.Json, each JsonProperty
 * binding a snake_case key. Its keys are the same as those of TransferenciaOutrosBancosResponse
 * and of the items in ListaTransferenciasExternasResponse. Target borrows the nested target type
 * of TransferenciaOutrosBancosResponse. Keys missing from the JSON leave null references and
 * dates, 0 for Amount and Fee, and false for DelayedToNextBusinessDay.
 */
namespace MelveLin.DTO.Responses.OpenBanking;
using MelveLin.DTO.Responses.OpenBanking;
using System;
using Newtonsoft.Json;

public class RetornaUmaTransferenciaExternaResponse
{
    [JsonProperty("amount")]
    public int Amount { get; set; } = default!;

    [JsonProperty("approval_expired_at")]
    public DateTime? ApprovalExpiredAt { get; set; } = default!;

    [JsonProperty("approved_at")]
    public DateTime? ApprovedAt { get; set; } = default!;

    [JsonProperty("approved_by")]
    public string? ApprovedBy { get; set; } = default!;

    [JsonProperty("cancelled_at")]
    public DateTime? CancelledAt { get; set; } = default!;

    [JsonProperty("created_at")]
    public DateTime? CreatedAt { get; set; } = default!;

    [JsonProperty("created_by")]
    public string? CreatedBy { get; set; } = default!;

    /// <summary>
    /// A plain bool, so a missing key cannot be told apart from an explicit false.
    /// </summary>
    [JsonProperty("delayed_to_next_business_day")]
    public bool DelayedToNextBusinessDay { get; set; } = default!;

    [JsonProperty("failed_at")]
    public DateTime? FailedAt { get; set; } = default!;

    [JsonProperty("failure_reason_code")]
    public string? FailureReasonCode { get; set; } = default!;

    [JsonProperty("failure_reason_description")]
    public string? FailureReasonDescription { get; set; } = default!;

    [JsonProperty("fee")]
    public int Fee { get; set; } = default!;

    [JsonProperty("finished_at")]
    public DateTime? FinishedAt { get; set; } = default!;

    [JsonProperty("id")]
    public string Id { get; set; } = default!;

    [JsonProperty("refund_reason_code")]
    public string? RefundReasonCode { get; set; } = default!;

    [JsonProperty("refund_reason_description")]
    public string? RefundReasonDescription { get; set; } = default!;

    [JsonProperty("refunded_at")]
    public DateTime? RefundedAt { get; set; } = default!;

    [JsonProperty("rejected_at")]
    public DateTime? RejectedAt { get; set; } = default!;

    [JsonProperty("rejected_by")]
    public string? RejectedBy { get; set; } = default!;

    /// <summary>
    /// The requested and effective schedule dates are two separate nullable keys, and either may be
    /// null on its own.
    /// </summary>
    [JsonProperty("scheduled_to_effective")]
    public DateTime? ScheduledToEffective { get; set; } = default!;

    [JsonProperty("scheduled_to_requested")]
    public DateTime? ScheduledToRequested { get; set; } = default!;

    [JsonProperty("settled_at")]
    public DateTime? SettledAt { get; set; } = default!;

    /// <summary>
    /// Status stays raw text with no enum mapping, so comparisons must match the exact strings
    /// sent.
    /// </summary>
    [JsonProperty("status")]
    public string Status { get; set; } = default!;

    /// <summary>
    /// Qualified by its outer class because this file has no using static import for
    /// TransferenciaOutrosBancosResponse.
    /// </summary>
    [JsonProperty("target")]
    public TransferenciaOutrosBancosResponse.TargetTransferenciaExternaModel Target { get; set; } = default!;
}
