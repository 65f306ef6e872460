/*
 * Describes a lead document exchanged as JSON through Newtonsoft.Json. ToyLeadTdosModel wraps one
 * ToyLead under the "lead" key, and ToyLead nests contact, provider, comment, vehicle and
 * additional-detail objects. Empresa and Revenda stay in memory only. Members with JsonProperty
 * get fixed camelCase keys, while the rest keep their C# names, so the serialized output mixes
 * camelCase and PascalCase keys unless serializer settings rename them.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Fabrica.Selrozo.Campanhas
{
    public class ToyLeadTdosModel
    {
        /// <summary>
        /// JsonIgnore keeps Empresa and Revenda out of the JSON in both directions, so code must
        /// set them itself after deserializing.
        /// </summary>
        [JsonIgnore]
        public int Empresa { get; set; }
        [JsonIgnore]
        public int Revenda { get; set; }

        [JsonProperty(PropertyName = "lead")]
        public ToyLead Lead { get; set; }
    }

    /// <summary>
    /// Every value, dates and counts included, is a string, so parsing and format checks fall to
    /// the code that reads the lead.
    /// </summary>
    public class ToyLead
    {
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }
        /// <summary>
        /// The key is spelled "costumerId", and incoming JSON must use exactly that spelling to
        /// fill this member.
        /// </summary>
        [JsonProperty(PropertyName = "costumerId")]
        public string CostumerId { get; set; }
        [JsonProperty(PropertyName = "firstName")]
        public string FirstName { get; set; }
        [JsonProperty(PropertyName = "lastName")]
        public string LastName { get; set; }
        [JsonProperty(PropertyName = "externalId")]
        public string ExternalId { get; set; }
        [JsonProperty(PropertyName = "status")]
        public string Status { get; set; }
        [JsonProperty(PropertyName = "lastUpdateDate")]
        public string LastUpdateDate { get; set; }
        /// <summary>
        /// Without JsonProperty, this member is written under its C# name. On reading, Newtonsoft's
        /// default case-insensitive matching still binds a camelCase key.
        /// </summary>
        public string ContactFirstDate { get; set; }
        public string ContactLastDate { get; set; }
        public string ContactStatus { get; set; }
        public string NumberOfContacts { get; set; }
        [JsonProperty(PropertyName = "requestDate")]
        public string RequestDate { get; set; }

        [JsonProperty(PropertyName = "requestNumber")]
        public string RequestNumber { get; set; }
        public string LostSaleReason { get; set; }
        public string CardNumber { get; set; }
        public string OrderNumber { get; set; }
        public string SellerId { get; set; }
        public string LeadResponsibleId { get; set; }
        public ToyContact Contact { get; set; }
        [JsonProperty(PropertyName = "provider")]
        public ToyProvider Provider { get; set; }
        /// <summary>
        /// Comments and Vehicles stay null when the JSON lacks them, since no empty list is created
        /// here.
        /// </summary>
        public List<ToyComment> Comments { get; set; }
        public List<ToyVehicle> Vehicles { get; set; }
        public ToyAdditionalDetails AdditionalDetails { get; set; }
    }

    public class ToyContact
    {
        public string Email { get; set; }
        public string Phone { get; set; }
        public string MobilePhone { get; set; }
        public string State { get; set; }
        public string City { get; set; }
        public string Address { get; set; }
    }

    /// <summary>
    /// Flags such as HasFinancing and IsSelrozoCustomer are strings, not bools, so whatever text
    /// arrives is kept unchanged.
    /// </summary>
    public class ToyAdditionalDetails
    {
        public string RevenueBand { get; set; }
        public string NumberOfvehiclesBuyed { get; set; }
        public string HasFinancing { get; set; }
        public string HasCicloSelrozo { get; set; }
        public string LastFinancingDate { get; set; }
        public string LastInitialFee { get; set; }
        public string LastNumberOfShares { get; set; }
        public string LastSharesValue { get; set; }
        public string LastIntermediariesValue { get; set; }
        public string KatashikiCode { get; set; }
        public string SuffixCode { get; set; }
        public string AttractionMedia { get; set; }
        public string PaymentMethod { get; set; }
        public string IsSelrozoCustomer { get; set; }
    }
    public class ToyProvider
    {
        /// <summary>
        /// Uses the same key "provider" as the outer ToyLead member, so the JSON nests
        /// provider.provider.
        /// </summary>
        [JsonProperty(PropertyName = "provider")]
        public string Provider { get; set; }
        [JsonProperty(PropertyName = "dealerCode")]
        public string DealerCode { get; set; }
        [JsonProperty(PropertyName = "leadSource")]
        public string LeadSource { get; set; }
    }

    /// <summary>
    /// Both keys are fixed in camelCase, and CommentDate stays an unparsed string.
    /// </summary>
    public class ToyComment
    {
        [JsonProperty(PropertyName = "commentDate")]
        public string CommentDate { get; set; }
        [JsonProperty(PropertyName = "comment")]
        public string Comment { get; set; }
    }

    public class ToyVehicle
    {
        public string ExternalCode { get; set; }
        [JsonProperty(PropertyName = "make")]
        public string Make { get; set; }
        [JsonProperty(PropertyName = "model")]
        public string Model { get; set; }
        public string Version { get; set; }
        [JsonProperty(PropertyName = "productionYear")]
        public string ProductionYear { get; set; }
        [JsonProperty(PropertyName = "modelYear")]
        public string ModelYear { get; set; }
        public string Kilometers { get; set; }
        public string Chassis { get; set; }
        /// <summary>
        /// NullValueHandling.Ignore omits a null Type when writing. Other null members are written
        /// as null under default settings.
        /// </summary>
        [JsonProperty(PropertyName = "type", NullValueHandling = NullValueHandling.Ignore)]
        public string Type { get; set; }
        public string ExternalColor { get; set; }
        public string IternalColor { get; set; }
        public string AttractionMedia { get; set; }
        [JsonProperty(PropertyName = "katashikiCode")]
        public string KatashikiCode { get; set; }
        [JsonProperty(PropertyName = "suffixCode")]
        public string SuffixCode { get; set; }
        public string WantATestDrive { get; set; }
        public string WantToFinance { get; set; }
        public string BillingDate { get; set; }
    }
}
