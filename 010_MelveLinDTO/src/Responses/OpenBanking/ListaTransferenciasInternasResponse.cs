/*
 * Deserializes a page of transfers between accounts with Newtonsoft.Json, binding each snake_case
 * key through JsonProperty. CursorModel is declared here and reused by
 * ListaTransferenciasExternasResponse, and each item's Target uses
 * TransferenciaContasStoneResponse.TargetTransferenciaInternaModel. Item keys match
 * TransferenciaContasStoneResponse and RetornaUmaTransferenciaInternaResponse, so key changes
 * normally go to all three. Absent keys leave the initial values: null for references and dates,
 * and 0 for integers.
 */
namespace MelveLin.DTO.Responses.OpenBanking;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;


public class ListaTransferenciasInternasResponse
{
    [JsonProperty("cursor")]
    public CursorModel Cursor { get; set; } = default!;

    [JsonProperty("data")]
    public List<DatumTransferenciaInternaModel> Data { get; set; } = default!;

    /// <summary>
    /// Also used by the external transfer list, so renaming or retyping its members affects both
    /// pages.
    /// </summary>
    public class CursorModel
    {
        /// <summary>
        /// After and Before are non-nullable strings, but they stay null when the key is absent or
        /// null in the JSON.
        /// </summary>
        [JsonProperty("after")]
        public string After { get; set; } = default!;

        [JsonProperty("before")]
        public string Before { get; set; } = default!;

        /// <summary>
        /// Reads 0 when absent, since int has no null.
        /// </summary>
        [JsonProperty("limit")]
        public int Limit { get; set; } = default!;
    }

    public class DatumTransferenciaInternaModel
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
        /// Holds a single scheduled_to date, where the external transfer items carry
        /// scheduled_to_requested and scheduled_to_effective instead.
        /// </summary>
        [JsonProperty("scheduled_to")]
        public DateTime? ScheduledTo { get; set; } = default!;

        [JsonProperty("settled_at")]
        public DateTime? SettledAt { get; set; } = default!;

        [JsonProperty("status")]
        public string Status { get; set; } = default!;

        [JsonProperty("target")]
        public TransferenciaContasStoneResponse.TargetTransferenciaInternaModel Target { get; set; } = default!;

        /// <summary>
        /// These flat target keys are mapped beside the nested Target. Each is filled only from its
        /// own key, and nothing is copied between them.
        /// </summary>
        [JsonProperty("target_account_code")]
        public string TargetAccountCode { get; set; } = default!;

        [JsonProperty("target_account_owner_name")]
        public string TargetAccountOwnerName { get; set; } = default!;
    }
}
