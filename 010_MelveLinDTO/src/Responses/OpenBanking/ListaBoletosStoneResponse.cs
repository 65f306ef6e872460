/*
 * Declares the pieces of a slip shared by EmissaoBoletoStoneResponse and ListaBoletoStoneResponse:
 * the beneficiary, the customer, discount, fine and interest terms, and Datum for one listed slip.
 * Every key maps through JsonProperty. CustomerModel is the only type here with logic: its name
 * setters cut text to 50 characters, whether the value comes from deserialization or from code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace MelveLin.DTO.Responses.OpenBanking
{
    public class Beneficiary
    {
        [JsonProperty("account_code")]
        public string AccountCode { get; set; }

        [JsonProperty("branch_code")]
        public string BranchCode { get; set; }

        [JsonProperty("document")]
        public string Document { get; set; }

        [JsonProperty("document_type")]
        public string DocumentType { get; set; }

        [JsonProperty("legal_name")]
        public string LegalName { get; set; }

        /// <summary>
        /// TradeName is object, so a null or non-string trade name deserializes without error.
        /// </summary>
        [JsonProperty("trade_name")]
        public object TradeName { get; set; }
    }

    public class CustomerModel
    {
        /// <summary>
        /// Backing fields for the truncating setters; they start null, so an unset name reads as
        /// null.
        /// </summary>
        private string legalName = null;
        private string tradeName = null;

        [JsonProperty("document")]
        public string Document { get; set; }

        /// <summary>
        /// NullValueHandling.Ignore omits this key when writing a null value and skips a null when
        /// reading. Document has no such setting, so a null Document is written as null.
        /// </summary>
        [JsonProperty("document_type", NullValueHandling = NullValueHandling.Ignore)]
        public string DocumentType { get; set; }

        [JsonProperty("legal_name", NullValueHandling = NullValueHandling.Ignore)]
        public string LegalName { 
            get{
                return this.legalName;
            } 
            set{
                // The null-conditional operator skips Substring, so null stays null. Otherwise the
                // first min(length, 50) UTF-16 characters are kept: a 72-character name becomes
                // its first 50, while a 12-character name or an empty string stays whole.
                this.legalName = value?.Substring(0, Math.Min(value.Length,50));
            } 
        }

        [JsonProperty("trade_name", NullValueHandling = NullValueHandling.Ignore)]      
        public string TradeName { 
            get{
                return this.tradeName;
            } 
            set{
                // Applies the same 50-character cut as LegalName, separately, to the trade name.
                this.tradeName = value?.Substring(0, Math.Min(value.Length, 50));
            } 
        }
    }

    public class DiscountModel
    {
        /// <summary>
        /// DiscountModel, FineModel and InterestModel share one shape, a date and a value both kept
        /// as strings, so parsing either one is left to the caller.
        /// </summary>
        [JsonProperty("date")]
        public string Date { get; set; }

        [JsonProperty("value")]
        public string Value { get; set; }
    }

    public class FineModel
    {
        [JsonProperty("date")]
        public string Date { get; set; }

        [JsonProperty("value")]
        public string Value { get; set; }
    }

    public class InterestModel
    {
        [JsonProperty("date")]
        public string Date { get; set; }

        [JsonProperty("value")]
        public string Value { get; set; }
    }

    /// <summary>
    /// One listed slip. RegisteredAt is a non-nullable DateTime here, so an unregistered slip with
    /// a null value keeps the default DateTime.
    /// </summary>
    public class Datum
    {
        [JsonProperty("account_id")]
        public string AccountId { get; set; }

        /// <summary>
        /// Amount and Fee are int: an absent key leaves 0, and a JSON null fails deserialization.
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

        [JsonProperty("customer")]
        public CustomerModel Customer { get; set; }

        [JsonProperty("discounts")]
        public List<DiscountModel> Discounts { get; set; }

        [JsonProperty("expiration_date")]
        public string ExpirationDate { get; set; }

        [JsonProperty("fee")]
        public int Fee { get; set; }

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

        /// <summary>
        /// Without NullValueHandling.Ignore, a JSON null here would fail to convert into a
        /// non-nullable DateTime; with it, the null is skipped.
        /// </summary>
        [JsonProperty("registered_at", NullValueHandling = NullValueHandling.Ignore)]
        public DateTime RegisteredAt { get; set; }

        /// <summary>
        /// SettledAt stays object, so both a null and a timestamp are accepted as they arrive.
        /// </summary>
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
