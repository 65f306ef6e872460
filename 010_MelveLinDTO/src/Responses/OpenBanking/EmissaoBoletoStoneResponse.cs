/*
 * Receives the reply to issuing a slip that has a barcode and a writable line. It reuses
 * Beneficiary, CustomerModel, DiscountModel, FineModel and InterestModel from
 * ListaBoletosStoneResponse.cs, so it reads the same nested shapes as each listed Datum. Unlike
 * Datum, RegisteredAt here is object, so either a null or a timestamp deserializes without error.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace MelveLin.DTO.Responses.OpenBanking
{
    public class EmissaoBoletoStoneResponse
    {
        [JsonProperty("account_id")]
        public string AccountId { get; set; }

        /// <summary>
        /// Amount and Fee are int, so a JSON null for either stops deserialization, and an absent
        /// key leaves 0.
        /// </summary>
        [JsonProperty("amount")]
        public int Amount { get; set; }

        [JsonProperty("barcode")]
        public string Barcode { get; set; }

        [JsonProperty("beneficiary")]
        public Beneficiary Beneficiary { get; set; }

        [JsonProperty("created_at")]
        public DateTime CreatedAt { get; set; }

        [JsonProperty("created_by")]
        public string CreatedBy { get; set; }

        /// <summary>
        /// CustomerModel cuts legal and trade names to 50 characters as they are set. The names
        /// read back from this reply can therefore be shorter than the ones sent.
        /// </summary>
        [JsonProperty("customer")]
        public CustomerModel Customer { get; set; }

        [JsonProperty("discounts")]
        public List<DiscountModel> Discounts { get; set; }

        [JsonProperty("expiration_date")]
        public string ExpirationDate { get; set; }

        [JsonProperty("fee")]
        public int Fee { get; set; }

        [JsonProperty("fee_metadata")]
        public object FeeMetadata { get; set; }

        [JsonProperty("fine")]
        public FineModel Fine { get; set; }

        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("interest")]
        public InterestModel Interest { get; set; }

        [JsonProperty("invoice_type")]
        public string InvoiceType { get; set; }

        [JsonProperty("issuance_date")]
        public string IssuanceDate { get; set; }

        [JsonProperty("limit_date")]
        public string LimitDate { get; set; }

        [JsonProperty("our_number")]
        public string OurNumber { get; set; }

        [JsonProperty("receiver")]
        public object Receiver { get; set; }

        [JsonProperty("registered_at")]
        public object RegisteredAt { get; set; }

        [JsonProperty("settled_at")]
        public object SettledAt { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("writable_line")]
        public string WritableLine { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }
    }
}
