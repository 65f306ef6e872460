/*
 * Describes a cash-in notification as a tree of Newtonsoft.Json types. OpenBankingCashInModel is
 * the outer event envelope, and its target_data becomes CashInTargetData. CashInTargetData in turn
 * nests CaptureCashInModel under capture and InvoicePayerCashInModel under invoice_payer, plus the
 * beneficiary and customer barcode models. Deserializing the top type fills the whole tree in one
 * pass, and a nested key absent from the JSON leaves its property null.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Financeiro.OpenBanking
{
    public class OpenBankingCashInModel
    {
        [JsonProperty("env")]
        public string Env { get; set; }

        /// <summary>
        /// Non-nullable, unlike the DateTime? fields of the cash-out envelopes, so a JSON null here
        /// throws during deserialization and a missing key yields DateTime.MinValue.
        /// </summary>
        [JsonProperty("event_happened_at")]
        public DateTime EventHappenedAt { get; set; }

        [JsonProperty("event_notified_at")]
        public DateTime EventNotifiedAt { get; set; }

        [JsonProperty("event_type")]
        public string EventType { get; set; }

        /// <summary>
        /// Read as a 32-bit int, so a JSON number outside the int range fails deserialization
        /// instead of being truncated.
        /// </summary>
        [JsonProperty("iat")]
        public int Iat { get; set; }

        /// <summary>
        /// Typed object, as are TargetDetailUri and TargetId, so Newtonsoft.Json stores whatever
        /// token arrives: a boxed primitive for a scalar, a JObject or JArray for structured JSON,
        /// or null.
        /// </summary>
        [JsonProperty("id")]
        public object Id { get; set; }

        [JsonProperty("jti")]
        public string Jti { get; set; }

        [JsonProperty("nbf")]
        public int Nbf { get; set; }

        [JsonProperty("target_data")]
        public CashInTargetData TargetData { get; set; }

        [JsonProperty("target_detail_uri")]
        public object TargetDetailUri { get; set; }

        [JsonProperty("target_id")]
        public object TargetId { get; set; }

        [JsonProperty("target_statement_uri")]
        public string TargetStatementUri { get; set; }

        [JsonProperty("target_type")]
        public string TargetType { get; set; }
    }

    public class CaptureCashInModel
    {
        [JsonProperty("branch_code")]
        public string BranchCode { get; set; }

        [JsonProperty("institution_ispb")]
        public string InstitutionIspb { get; set; }

        [JsonProperty("institution_name")]
        public string InstitutionName { get; set; }

        [JsonProperty("medium")]
        public string Medium { get; set; }
    }

    public class InvoicePayerCashInModel
    {
        [JsonProperty("document")]
        public string Document { get; set; }

        [JsonProperty("document_type")]
        public string DocumentType { get; set; }
    }

    public class CashInTargetData
    {
        [JsonProperty("account_id")]
        public string AccountId { get; set; }

        [JsonProperty("amount")]
        public int Amount { get; set; }

        /// <summary>
        /// Mapped independently of BalanceAfter and Amount, and this type relates none of them. A
        /// consumer comparing, for example, 1000 before with 1250 after must do that arithmetic
        /// itself.
        /// </summary>
        [JsonProperty("balance_after")]
        public int BalanceAfter { get; set; }

        [JsonProperty("balance_before")]
        public int BalanceBefore { get; set; }

        [JsonProperty("barcode")]
        public string Barcode { get; set; }

        [JsonProperty("barcode_payment_invoice_id")]
        public string BarcodePaymentInvoiceId { get; set; }

        [JsonProperty("beneficiary")]
        public BeneficiaryBarcodeModel Beneficiary { get; set; }

        [JsonProperty("capture")]
        public CaptureCashInModel Capture { get; set; }

        [JsonProperty("created_at")]
        public DateTime CreatedAt { get; set; }

        [JsonProperty("customer")]
        public CustomerBarcodeModel Customer { get; set; }

        /// <summary>
        /// Elements are untyped, so each JSON element becomes a JObject, JArray or boxed primitive
        /// that readers must inspect or convert.
        /// </summary>
        [JsonProperty("discounts")]
        public List<object> Discounts { get; set; }

        [JsonProperty("expiration_date")]
        public string ExpirationDate { get; set; }

        [JsonProperty("fee_amount")]
        public int FeeAmount { get; set; }

        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("invoice_payer")]
        public InvoicePayerCashInModel InvoicePayer { get; set; }

        [JsonProperty("invoice_type")]
        public string InvoiceType { get; set; }

        /// <summary>
        /// Issuance, limit and expiration dates stay strings here while CreatedAt is a DateTime,
        /// and no format is enforced on these three.
        /// </summary>
        [JsonProperty("issuance_date")]
        public string IssuanceDate { get; set; }

        [JsonProperty("limit_date")]
        public string LimitDate { get; set; }

        [JsonProperty("operation")]
        public string Operation { get; set; }

        [JsonProperty("operation_amount")]
        public int OperationAmount { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("subtitle")]
        public object Subtitle { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("writable_line")]
        public string WritableLine { get; set; }
    }
}
