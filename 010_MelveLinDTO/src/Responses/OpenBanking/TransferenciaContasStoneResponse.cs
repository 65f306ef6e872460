/*
 * Deserializes the result of a transfer between accounts with Newtonsoft.Json, binding snake_case
 * keys through JsonProperty. The nested target, account and entity classes declared here are also
 * the Target type of ListaTransferenciasInternasResponse items and of
 * RetornaUmaTransferenciaInternaResponse, so changing them changes all three. Absent keys leave
 * null references and dates, and 0 for Amount and Fee.
 */
namespace MelveLin.DTO.Responses.OpenBanking;
using MelveLin.DTO.Responses.OpenBanking;
using System;
using Newtonsoft.Json;



public class TransferenciaContasStoneResponse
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

    [JsonProperty("description")]
    public string? Description { get; set; } = default!;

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

    [JsonProperty("rejected_at")]
    public DateTime? RejectedAt { get; set; } = default!;

    [JsonProperty("rejected_by")]
    public string? RejectedBy { get; set; } = default!;

    /// <summary>
    /// A single scheduled_to date; the external transfer shape splits it into requested and
    /// effective.
    /// </summary>
    [JsonProperty("scheduled_to")]
    public DateTime? ScheduledTo { get; set; } = default!;

    [JsonProperty("settled_at")]
    public DateTime? SettledAt { get; set; } = default!;

    [JsonProperty("status")]
    public string Status { get; set; } = default!;

    [JsonProperty("target")]
    public TargetTransferenciaInternaModel Target { get; set; } = default!;

    /// <summary>
    /// Flat keys mapped alongside the nested Target.Account and Target.Entity. Each is filled only
    /// from its own key.
    /// </summary>
    [JsonProperty("target_account_code")]
    public string TargetAccountCode { get; set; } = default!;

    [JsonProperty("target_account_owner_name")]
    public string TargetAccountOwnerName { get; set; } = default!;

    /// <summary>
    /// The target shape for internal transfers: an account holding only account_code and an entity
    /// holding only name.
    /// </summary>
    public class TargetTransferenciaInternaModel
    {
        [JsonProperty("account")]
        public AccountTransferenciaInternaModel Account { get; set; } = default!;

        [JsonProperty("entity")]
        public EntityTransferenciaInternaModel Entity { get; set; } = default!;
    }

    /// <summary>
    /// Carries just the account code, without the branch or institution fields found in the
    /// external account type.
    /// </summary>
    public class AccountTransferenciaInternaModel
    {
        [JsonProperty("account_code")]
        public string AccountCode { get; set; } = default!;
    }

    /// <summary>
    /// Only the name is mapped, so other entity keys in the JSON are ignored when deserializing.
    /// </summary>
    public class EntityTransferenciaInternaModel
    {
        [JsonProperty("name")]
        public string Name { get; set; } = default!;
    }
}
