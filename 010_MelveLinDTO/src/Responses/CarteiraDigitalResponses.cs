/*
 * Json.NET models for one PIX statement entry. StoneBankingPixExtratoResponse is the root: it
 * holds balances and amounts, a CounterpartyAgent (entity plus institution) and OperationDetails,
 * which nests fee metadata with its ProportionalValue and a PixPaymentInvoice. Root amounts and
 * balances are non-nullable ints, so a JSON null there fails conversion, while most nested numbers
 * and dates are nullable and accept null. Properties typed object take whatever Json.NET builds
 * for the value, such as a JObject, a JArray, a primitive or null, and callers must inspect it
 * before use.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace MelveLin.DTO.Responses
{
    #region STONE BANKING PIX
    /// <summary>
    /// Counterparty of the entry, split into the party (Entity) and its institution; either is null
    /// when its key is missing.
    /// </summary>
    public class CounterpartyAgent
    {
        [JsonProperty("entity")]
        public StoneBankingPixEntity Entity { get; set; }
        [JsonProperty("institution")]
        public StoneBankingPixInstitution Institution { get; set; }
    }

    /// <summary>
    /// Document stays a string, so punctuation and leading zeros are kept as sent.
    /// </summary>
    public class StoneBankingPixEntity
    {
        [JsonProperty("document")]
        public string Document { get; set; }
        [JsonProperty("document_type")]
        public string DocumentType { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
    }

    /// <summary>
    /// Fee metadata for the operation; InsertedAt and UpdatedAt are nullable, so missing dates stay
    /// null instead of DateTime.MinValue.
    /// </summary>
    public class StoneBankingPixFeeMetadata
    {
        [JsonProperty("charge_type")]
        public string ChargeType { get; set; }
        [JsonProperty("fee_type")]
        public string FeeType { get; set; }
        [JsonProperty("fixed_value")]
        public object FixedValue { get; set; }
        [JsonProperty("inserted_at")]
        public DateTime? InsertedAt { get; set; }
        [JsonProperty("proportional_value")]
        public ProportionalValue ProportionalValue { get; set; }
        [JsonProperty("updated_at")]
        public DateTime? UpdatedAt { get; set; }
    }

    /// <summary>
    /// Compe and Ispb are strings, so numeric codes keep leading zeros.
    /// </summary>
    public class StoneBankingPixInstitution
    {
        [JsonProperty("compe")]
        public string Compe { get; set; }
        [JsonProperty("ispb")]
        public string Ispb { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
    }

    /// <summary>
    /// Several members are typed object and left unmodelled; of the three invoice variants, only
    /// pix_payment_invoice maps to a typed class.
    /// </summary>
    public class StoneBankingPixOperationDetails
    {
        [JsonProperty("change_amount")]
        public object ChangeAmount { get; set; }
        [JsonProperty("cnpj_initiator")]
        public object CnpjInitiator { get; set; }
        [JsonProperty("description")]
        public string Description { get; set; }
        [JsonProperty("end_to_end_id")]
        public string EndToEndId { get; set; }
        [JsonProperty("fee")]
        public int? Fee { get; set; }
        [JsonProperty("fee_metadata")]
        public StoneBankingPixFeeMetadata FeeMetadata { get; set; }
        [JsonProperty("id")]
        public string Id { get; set; }
        [JsonProperty("key")]
        public object Key { get; set; }
        [JsonProperty("payment_method")]
        public object PaymentMethod { get; set; }
        [JsonProperty("pix_payment_invoice")]
        public PixPaymentInvoice PixPaymentInvoice { get; set; }
        [JsonProperty("pix_payment_invoice_with_due_date")]
        public object PixPaymentInvoiceWithDueDate { get; set; }
        [JsonProperty("pix_payment_static_invoice")]
        public object PixPaymentStaticInvoice { get; set; }
        [JsonProperty("purpose")]
        public string Purpose { get; set; }
        /// <summary>
        /// Fee and RefundedAmount are nullable, so null tells an absent value apart from 0.
        /// </summary>
        [JsonProperty("refunded_amount")]
        public int? RefundedAmount { get; set; }
        [JsonProperty("status")]
        public string Status { get; set; }
        [JsonProperty("transaction_id")]
        public string TransactionId { get; set; }
    }

    public class PixPaymentInvoice
    {
        [JsonProperty("additional_data")]
        public List<object> AdditionalData { get; set; }
        [JsonProperty("id")]
        public string Id { get; set; }
    }

    /// <summary>
    /// Both parts are nullable, and this class does no arithmetic, so combining them is left to
    /// callers.
    /// </summary>
    public class ProportionalValue
    {
        [JsonProperty("coefficient")]
        public int? Coefficient { get; set; }
        [JsonProperty("exponent")]
        public int? Exponent { get; set; }
    }

    /// <summary>
    /// Root of the entry; BalanceBefore and BalanceAfter come straight from the JSON and are not
    /// checked here against Amount or FeeAmount.
    /// </summary>
    public class StoneBankingPixExtratoResponse
    {
        [JsonProperty("account_id")]
        public string AccountId { get; set; }
        [JsonProperty("amount")]
        public int Amount { get; set; }
        [JsonProperty("balance_after")]
        public int BalanceAfter { get; set; }
        [JsonProperty("balance_before")]
        public int BalanceBefore { get; set; }
        [JsonProperty("counterparty_agent")]
        public CounterpartyAgent CounterpartyAgent { get; set; }
        /// <summary>
        /// CreatedAt is nullable, unlike the int amounts beside it, so a null timestamp is
        /// accepted.
        /// </summary>
        [JsonProperty("created_at")]
        public DateTime? CreatedAt { get; set; }
        [JsonProperty("fee_amount")]
        public int FeeAmount { get; set; }
        [JsonProperty("id")]
        public string Id { get; set; }
        [JsonProperty("operation")]
        public string Operation { get; set; }
        [JsonProperty("operation_amount")]
        public int OperationAmount { get; set; }
        [JsonProperty("operation_details")]
        public StoneBankingPixOperationDetails OperationDetails { get; set; }
        [JsonProperty("operation_id")]
        public string OperationId { get; set; }
        [JsonProperty("status")]
        public string Status { get; set; }
        [JsonProperty("subtitle")]
        public string Subtitle { get; set; }
        [JsonProperty("title")]
        public string Title { get; set; }
        [JsonProperty("type")]
        public string Type { get; set; }
    }
    #endregion STONE BANKING PIX
}
