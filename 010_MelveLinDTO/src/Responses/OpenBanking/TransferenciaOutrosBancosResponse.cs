/*
 * Deserializes the result of a transfer to another bank with Newtonsoft.Json, binding snake_case
 * keys through JsonProperty. Its nested target, account and entity classes are reused as the
 * Target type by RetornaUmaTransferenciaExternaResponse and, through a using static import, by
 * ListaTransferenciasExternasResponse items. The top-level keys match those two shapes, so a new
 * key normally goes into all three. Absent keys leave null references and dates, 0 for Amount and
 * Fee, and false for DelayedToNextBusinessDay.
 */
namespace MelveLin.DTO.Responses.OpenBanking;
using System;
using Newtonsoft.Json;

public class TransferenciaOutrosBancosResponse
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

    /// <summary>
    /// The refund code, description and date appear only on external transfer shapes; the internal
    /// ones have no refund keys.
    /// </summary>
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
    /// Two schedule dates where internal transfers have a single scheduled_to; each may be null on
    /// its own.
    /// </summary>
    [JsonProperty("scheduled_to_effective")]
    public DateTime? ScheduledToEffective { get; set; } = default!;

    [JsonProperty("scheduled_to_requested")]
    public DateTime? ScheduledToRequested { get; set; } = default!;

    [JsonProperty("settled_at")]
    public DateTime? SettledAt { get; set; } = default!;

    [JsonProperty("status")]
    public string Status { get; set; } = default!;

    [JsonProperty("target")]
    public TargetTransferenciaExternaModel Target { get; set; } = default!;

    /// <summary>
    /// Wraps the destination's account and entity, and either stays null when its key is absent.
    /// </summary>
    public class TargetTransferenciaExternaModel
    {
        [JsonProperty("account")]
        public AccountTransferenciaExternaModel Account { get; set; } = default!;

        [JsonProperty("entity")]
        public EntityTransferenciaExternaModel Entity { get; set; } = default!;
    }

    /// <summary>
    /// Every institution and account field is a string, so codes keep their text exactly, leading
    /// zeros included.
    /// </summary>
    public class AccountTransferenciaExternaModel
    {
        [JsonProperty("account_code")]
        public string AccountCode { get; set; } = default!;

        [JsonProperty("branch_code")]
        public string BranchCode { get; set; } = default!;

        [JsonProperty("institution_code")]
        public string InstitutionCode { get; set; } = default!;

        [JsonProperty("institution_ispb")]
        public string InstitutionIspb { get; set; } = default!;

        [JsonProperty("institution_name")]
        public string InstitutionName { get; set; } = default!;

        [JsonProperty("institution_number_code")]
        public string InstitutionNumberCode { get; set; } = default!;
    }

    /// <summary>
    /// Both cpf and document are mapped, with document_type beside them. Each is filled only from
    /// its own key, and nothing checks that they agree.
    /// </summary>
    public class EntityTransferenciaExternaModel
    {
        [JsonProperty("cpf")]
        public string Cpf { get; set; } = default!;

        [JsonProperty("document")]
        public string Document { get; set; } = default!;

        [JsonProperty("document_type")]
        public string DocumentType { get; set; } = default!;

        /// <summary>
        /// Name is the only field shared with the internal entity type.
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; } = default!;
    }
}
