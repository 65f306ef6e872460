/*
 * Json.NET models for several lookups: a token response, an account lookup, a paginated statement,
 * a payment lookup and a single registration record with its agreement. ConsultaExtratoResponse
 * pairs a cursor with a list of DatumExtrato, whose nested classes describe the counterparty's
 * account and entity and payment details; the entity type is reused from a transfer response
 * class. Timestamps are typed differently across models: the statement and registration models use
 * DateTime?, while the payment lookup keeps them as strings, so code comparing dates across them
 * must parse. Amounts and fees are ints throughout, giving 0 when a key is absent.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Responses;
using Newtonsoft.Json;
namespace MelveLin.DTO.Responses.OpenBanking
{

    /// <summary>
    /// Token response; the hyphenated "not-before-policy" key needs JsonProperty because it cannot
    /// be written as a C# identifier.
    /// </summary>
    public class AutorizacaoProxyOpenBankingResponse
    {
        [JsonProperty("access_token")]
        public string AccessToken { get; set; }

        [JsonProperty("expires_in")]
        public int ExpiresIn { get; set; }

        [JsonProperty("refresh_expires_in")]
        public int RefreshExpiresIn { get; set; }

        [JsonProperty("token_type")]
        public string TokenType { get; set; }

        [JsonProperty("not-before-policy")]
        public int NotBeforePolicy { get; set; }

        [JsonProperty("scope")]
        public string Scope { get; set; }
    }

    /// <summary>
    /// Account lookup; CreatedAt is a non-nullable DateTime, so a null created_at fails
    /// deserialization, while a missing one yields DateTime.MinValue.
    /// </summary>
    public class ConsultaDadosClienteResponse
    {
        [JsonProperty("account_code")]
        public string AccountCode { get; set; }

        [JsonProperty("branch_code")]
        public string BranchCode { get; set; }

        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("owner_document")]
        public string OwnerDocument { get; set; }

        [JsonProperty("owner_id")]
        public string OwnerId { get; set; }

        [JsonProperty("owner_name")]
        public string OwnerName { get; set; }

        [JsonProperty("created_at")]
        public DateTime CreatedAt { get; set; }

    }

    public class ConsultaExtratoResponse
    {
        [JsonProperty("cursor")]
        public CursorModel Cursor { get; set; }

        /// <summary>
        /// Entries of the current page; null, not empty, when the data key is missing.
        /// </summary>
        [JsonProperty("data")]
        public List<DatumExtrato> Data { get; set; }

        /// <summary>
        /// These nested types are referred to from outside as
        /// ConsultaExtratoResponse.AccountExtrato and so on.
        /// </summary>
        public class AccountExtrato
        {
            [JsonProperty("account_code")]
            public string AccountCode { get; set; }

            [JsonProperty("branch_code")]
            public string BranchCode { get; set; }

            [JsonProperty("institution")]
            public string Institution { get; set; }

            [JsonProperty("institution_name")]
            public string InstitutionName { get; set; }
        }

        public class CounterPartyExtrato
        {
            [JsonProperty("account")]
            public AccountExtrato Account { get; set; }

            /// <summary>
            /// Entity reuses the nested entity model of TransferenciaContasStoneResponse rather
            /// than a statement-specific type, so changes there alter this mapping too.
            /// </summary>
            [JsonProperty("entity")]
            public TransferenciaContasStoneResponse.EntityTransferenciaInternaModel Entity { get; set; }
        }

        public class DetailsExtrato
        {
            [JsonProperty("bank_name")]
            public string BankName { get; set; }

            /// <summary>
            /// Here the expiration date is parsed to DateTime?, whereas DetailsOpenBanking keeps
            /// the same key as a string.
            /// </summary>
            [JsonProperty("expiration_date")]
            public DateTime? ExpirationDate { get; set; }

            [JsonProperty("recipient_cpf_cnpj")]
            public string RecipientCpfCnpj { get; set; }

            [JsonProperty("recipient_name")]
            public string RecipientName { get; set; }

            [JsonProperty("writable_line")]
            public string WritableLine { get; set; }
        }

        /// <summary>
        /// One statement line carrying both statement fields and payment fields; any not sent for a
        /// given entry stay null or 0.
        /// </summary>
        public class DatumExtrato
        {
            //EXTRATO
            [JsonProperty("amount")]
            public int Amount { get; set; }

            [JsonProperty("balance_after")]
            public int BalanceAfter { get; set; }

            [JsonProperty("balance_before")]
            public int BalanceBefore { get; set; }

            /// <summary>
            /// CounterParty nests an account and an entity, either of which may be null.
            /// </summary>
            [JsonProperty("counter_party")]
            public CounterPartyExtrato CounterParty { get; set; }

            [JsonProperty("created_at")]
            public DateTime? CreatedAt { get; set; }

            [JsonProperty("description")]
            public string Description { get; set; }

            [JsonProperty("fee_amount")]
            public int FeeAmount { get; set; }

            [JsonProperty("id")]
            public string Id { get; set; }

            [JsonProperty("operation")]
            public string Operation { get; set; }

            [JsonProperty("operation_amount")]
            public int OperationAmount { get; set; }

            [JsonProperty("operation_id")]
            public string OperationId { get; set; }

            /// <summary>
            /// ScheduledAt and ScheduledTo are nullable, so entries with these keys missing or null
            /// deserialize to null.
            /// </summary>
            [JsonProperty("scheduled_at")]
            public DateTime? ScheduledAt { get; set; }

            [JsonProperty("scheduled_to")]
            public DateTime? ScheduledTo { get; set; }

            [JsonProperty("status")]
            public string Status { get; set; }

            [JsonProperty("type")]
            public string Type { get; set; }

            //PAYMENT
            [JsonProperty("barcode")]
            public string Barcode { get; set; }

            [JsonProperty("details")]
            public DetailsExtrato Details { get; set; }

            [JsonProperty("writable_line")]
            public string WritableLine { get; set; }
        }
    }

    /// <summary>
    /// Payment lookup; every timestamp and the approval and rejection actors are strings that
    /// nothing here parses, so a caller that needs ordering or comparison must convert them.
    /// </summary>
    public class ConsultaPagamentoOpenBankingResponse
    {
        [JsonProperty("account_id")]
        public string AccountId { get; set; }

        /// <summary>
        /// Amount and Fee are non-nullable ints, so a JSON null in either fails deserialization.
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
        public string CacelledAt { get; set; }

        [JsonProperty("created_at")]
        public string CreatedAt { get; set; }

        [JsonProperty("created_by")]
        public string CreatedBy { get; set; }

        /// <summary>
        /// Details maps to DetailsOpenBanking, not DetailsExtrato, so ExpirationDate here arrives
        /// as text.
        /// </summary>
        [JsonProperty("details")]
        public DetailsOpenBanking Details { get; set; }

        /// <summary>
        /// FailedAt, FailureReasonCode and FailureReasonDescription carry failure information as
        /// plain strings, null when not sent.
        /// </summary>
        [JsonProperty("failed_at")]
        public string FailedAt { get; set; }


        [JsonProperty("failure_reason_code")]
        public string FailureReasonCode { get; set; }

        [JsonProperty("failure_reason_description")]
        public string FailureReasonDescription { get; set; }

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

        [JsonProperty("rejected_by")]
        public string RejectedBy { get; set; }

        [JsonProperty("scheduled_to")]
        public string ScheduledTo { get; set; }

        [JsonProperty("Status")]
        public string Status { get; set; }

        [JsonProperty("writable_line")]
        public string WritableLine { get; set; }

    }

    /// <summary>
    /// Payment details; unlike DetailsExtrato it has no writable_line, which the payment response
    /// carries on its root instead.
    /// </summary>
    public class DetailsOpenBanking
    {
        [JsonProperty("bank_name")]
        public string BankName { get; set; }

        [JsonProperty("expiration_date")]
        public string ExpirationDate { get; set; }

        [JsonProperty("recipient_cpf_cnpj")]
        public string RecipientCpfCnpj { get; set; }

        [JsonProperty("recipient_name")]
        public string RecipientName { get; set; }
    }

    /// <summary>
    /// Each timestamp is DateTime?, so any lifecycle date that is absent or null in the JSON stays
    /// null.
    /// </summary>
    public class ConsultaUmSacadoEletronicoResponse
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("participant_control_number")]
        public string ParticipantControlNumber { get; set; }

        [JsonProperty("document")]
        public string Document { get; set; }

        [JsonProperty("document_type")]
        public string DocumentType { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("inserted_at")]
        public DateTime? InsertedAt { get; set; }

        [JsonProperty("updated_at")]
        public DateTime? UpdatedAt { get; set; }

        [JsonProperty("registration_requested_at")]
        public DateTime? RegistrationRequestedAt { get; set; }

        [JsonProperty("registered_at")]
        public DateTime? RegisteredAt { get; set; }

        [JsonProperty("cancellation_requested_at")]
        public DateTime? CancellationRequestedAt { get; set; }

        [JsonProperty("cancelled_at")]
        public DateTime? CancelledAt { get; set; }

        /// <summary>
        /// Agreement is a nested AgreementModel object, null when the key is missing.
        /// </summary>
        [JsonProperty("agreement")]
        public AgreementModel Agreement { get; set; }
    }

}
