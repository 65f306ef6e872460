/*
 * Maps the target data of a barcode payment for Newtonsoft.Json. It includes beneficiary, customer
 * and receiver sub-objects and a list of InboundPayment entries. Each entry records one payment's
 * accepted time and its amount breakdown.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Financeiro.OpenBanking
{
    public class TargetDataModel
    {
        [JsonProperty("account_id")]
        public string AccountId { get; set; }

        [JsonProperty("amount")]
        public int Amount { get; set; }

        [JsonProperty("barcode")]
        public string Barcode { get; set; }

        [JsonProperty("beneficiary")]
        public BeneficiaryBarcodeModel Beneficiary { get; set; }

        /// <summary>
        /// A string here, whereas RegisteredAt and SettledAt are DateTime?, so created_at is not
        /// parsed by this type.
        /// </summary>
        [JsonProperty("created_at")]
        public string CreatedAt { get; set; }

        [JsonProperty("created_by")]
        public string CreatedBy { get; set; }

        [JsonProperty("customer")]
        public CustomerBarcodeModel Customer { get; set; }

        [JsonProperty("discounts")]
        public List<object> Discounts { get; set; }

        [JsonProperty("expiration_date")]
        public string ExpirationDate { get; set; }

        /// <summary>
        /// ExpiredAt, Fine and Interest are typed object, so they receive null, a boxed primitive
        /// or a JObject as the JSON dictates.
        /// </summary>
        [JsonProperty("expired_at")]
        public object ExpiredAt { get; set; }

        [JsonProperty("fee")]
        public int Fee { get; set; }

        [JsonProperty("fine")]
        public object Fine { get; set; }

        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("interest")]
        public object Interest { get; set; }

        [JsonProperty("invoice_type")]
        public string InvoiceType { get; set; }

        [JsonProperty("issuance_date")]
        public string IssuanceDate { get; set; }

        [JsonProperty("limit_date")]
        public string LimitDate { get; set; }

        [JsonProperty("our_number")]
        public string OurNumber { get; set; }

        [JsonProperty("receiver")]
        public ReceiverBarcodeModel Receiver { get; set; }

        [JsonProperty("registered_at")]
        public DateTime? RegisteredAt { get; set; }

        [JsonProperty("settled_at")]
        public DateTime? SettledAt { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("writable_line")]
        public string WritableLine { get; set; }

        /// <summary>
        /// Null when the key is missing, while an empty JSON array gives an empty list, so check
        /// for both before iterating.
        /// </summary>
        [JsonProperty("inbound_payments")]
        public List<InboundPayment> InboundPayments { get; set; }
    }

    /// <summary>
    /// Every field is nullable, so a missing or null amount reads as null and stays distinct from
    /// 0. For example, amount 1000 with discount_amount null leaves DiscountAmount null rather than
    /// 0.
    /// </summary>
    public class InboundPayment
    {
        [JsonProperty("accepted_at")]
        public DateTime? AcceptedAt { get; set; }

        [JsonProperty("amount")]
        public int? Amount { get; set; }

        [JsonProperty("discount_amount")]
        public int? DiscountAmount { get; set; }

        [JsonProperty("fine_amount")]
        public int? FineAmount { get; set; }

        [JsonProperty("interest_amount")]
        public int? InterestAmount { get; set; }
    }
}
