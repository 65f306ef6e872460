/*
 * Carries one account record as a flat set of settable properties that Newtonsoft.Json reads and
 * writes, each JSON key taken from the attribute above the property. Scalar values are strings or
 * nullable numbers, flags, dates and GUIDs, so a missing or null key leaves null instead of zero
 * or false. Money amounts and links to other records sit in small nested objects such as
 * CustomMoney and the EntityReference classes, which appear in JSON as objects with their own
 * keys. Nothing here validates, converts or computes; the class only holds what is set.
 */
using Newtonsoft.Json;
using System;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    /// <summary>
    /// There is no declared constructor, so the implicit parameterless one lets Newtonsoft create
    /// an empty instance and then fill each property it finds in the JSON; under default settings,
    /// keys with no matching property are ignored.
    /// </summary>
    public class AccountDto {
        /// <summary>
        /// The JSON key comes from the attribute string, not the PascalCase property name, so
        /// renaming a property leaves the wire format unchanged while editing the string changes
        /// it.
        /// </summary>
        [JsonProperty("accountCategoryCode")]
        public AccountCategoryCode AccountCategoryCode { get; set; }
        [JsonProperty("accountClassificationCode")]
        public AccountClassificationCode AccountClassificationCode { get; set; }
        /// <summary>
        /// Newtonsoft writes a Guid? as a string in GUID form, or null when unset; a JSON value
        /// that is not a valid GUID makes deserialization fail.
        /// </summary>
        [JsonProperty("idc")]
        public Guid? Idc { get; set; }
        /// <summary>
        /// This has no JsonProperty attribute, so Newtonsoft writes it under the key "IdcString"
        /// and matches that key case-insensitively when reading. Nothing in this class keeps it in
        /// step with Idc; each is set on its own.
        /// </summary>
        public string IdcString { get; set; }
        [JsonProperty("accountNumber")]
        public string AccountNumber { get; set; }
        [JsonProperty("accountRatingCode")]
        public AccountRatingCode AccountRatingCode { get; set; }
        /// <summary>
        /// This is the first of the address1 fields; the address2 block below repeats these keys
        /// and types one for one, with only the prefix changed.
        /// </summary>
        [JsonProperty("address1AddressId")]
        public Guid? Address1AddressId { get; set; }
        /// <summary>
        /// Because it is nullable, an absent or null address type key deserializes to null; the
        /// same holds for the freight terms and shipping method codes in both address blocks.
        /// </summary>
        [JsonProperty("address1AddressTypeCode")]
        public Address1AddressTypeCodeAccount? Address1AddressTypeCode { get; set; }
        [JsonProperty("address1City")]
        public string Address1City { get; set; }
        [JsonProperty("address1Composite")]
        public string Address1Composite { get; set; }
        [JsonProperty("address1Country")]
        public string Address1Country { get; set; }
        [JsonProperty("address1County")]
        public string Address1County { get; set; }
        [JsonProperty("address1Fax")]
        public string Address1Fax { get; set; }
        [JsonProperty("address1FreightTermsCode")]
        public Address1FreightTermsCodeAccount? Address1FreightTermsCode { get; set; }
        /// <summary>
        /// Latitude and longitude are separate nullable doubles, so one may be set while the other
        /// is null; nothing here checks that they come as a pair or lie in any range.
        /// </summary>
        [JsonProperty("address1Latitude")]
        public double? Address1Latitude { get; set; }
        [JsonProperty("address1Line1")]
        public string Address1Line1 { get; set; }
        [JsonProperty("address1Line2")]
        public string Address1Line2 { get; set; }
        [JsonProperty("address1Line3")]
        public string Address1Line3 { get; set; }
        [JsonProperty("address1Longitude")]
        public double? Address1Longitude { get; set; }
        [JsonProperty("address1Name")]
        public string Address1Name { get; set; }
        [JsonProperty("address1PostalCode")]
        public string Address1PostalCode { get; set; }
        [JsonProperty("address1PostOfficeBox")]
        public string Address1PostOfficeBox { get; set; }
        [JsonProperty("address1PrimaryContactName")]
        public string Address1PrimaryContactName { get; set; }
        [JsonProperty("address1ShippingMethodCode")]
        public Address1ShippingMethodCodeAccount? Address1ShippingMethodCode { get; set; }
        [JsonProperty("address1StateOrProvince")]
        public string Address1StateOrProvince { get; set; }
        [JsonProperty("address1Telephone1")]
        public string Address1Telephone1 { get; set; }
        [JsonProperty("address1Telephone2")]
        public string Address1Telephone2 { get; set; }
        [JsonProperty("address1Telephone3")]
        public string Address1Telephone3 { get; set; }
        [JsonProperty("address1UPSZone")]
        public string Address1UPSZone { get; set; }
        /// <summary>
        /// This is a whole-number offset that stays null when absent; a JSON number outside the int
        /// range fails conversion instead of wrapping.
        /// </summary>
        [JsonProperty("address1UtcOffset")]
        public int? Address1UtcOffset { get; set; }
        /// <summary>
        /// The second address block starts here and mirrors the address1 keys above one for one.
        /// </summary>
        [JsonProperty("address2AddressId")]
        public Guid? Address2AddressId { get; set; }
        [JsonProperty("address2AddressTypeCode")]
        public Address2AddressTypeCodeAccount? Address2AddressTypeCode { get; set; }
        [JsonProperty("address2City")]
        public string Address2City { get; set; }
        [JsonProperty("address2Composite")]
        public string Address2Composite { get; set; }
        [JsonProperty("address2Country")]
        public string Address2Country { get; set; }
        [JsonProperty("address2County")]
        public string Address2County { get; set; }
        [JsonProperty("address2Fax")]
        public string Address2Fax { get; set; }
        [JsonProperty("address2FreightTermsCode")]
        public Address2FreightTermsCodeAccount? Address2FreightTermsCode { get; set; }
        [JsonProperty("address2Latitude")]
        public double? Address2Latitude { get; set; }
        [JsonProperty("address2Line1")]
        public string Address2Line1 { get; set; }
        [JsonProperty("address2Line2")]
        public string Address2Line2 { get; set; }
        [JsonProperty("address2Line3")]
        public string Address2Line3 { get; set; }
        [JsonProperty("address2Longitude")]
        public double? Address2Longitude { get; set; }
        [JsonProperty("address2Name")]
        public string Address2Name { get; set; }
        [JsonProperty("address2PostalCode")]
        public string Address2PostalCode { get; set; }
        [JsonProperty("address2PostOfficeBox")]
        public string Address2PostOfficeBox { get; set; }
        [JsonProperty("address2PrimaryContactName")]
        public string Address2PrimaryContactName { get; set; }
        [JsonProperty("address2ShippingMethodCode")]
        public Address2ShippingMethodCodeAccount? Address2ShippingMethodCode { get; set; }
        [JsonProperty("address2StateOrProvince")]
        public string Address2StateOrProvince { get; set; }
        [JsonProperty("address2Telephone1")]
        public string Address2Telephone1 { get; set; }
        [JsonProperty("address2Telephone2")]
        public string Address2Telephone2 { get; set; }
        [JsonProperty("address2Telephone3")]
        public string Address2Telephone3 { get; set; }
        [JsonProperty("address2UPSZone")]
        public string Address2UPSZone { get; set; }
        [JsonProperty("address2UtcOffset")]
        public int? Address2UtcOffset { get; set; }
        [JsonProperty("adxModifiedByIPAddress")]
        public string AdxModifiedByIPAddress { get; set; }
        [JsonProperty("adxModifiedByUsername")]
        public string AdxModifiedByUsername { get; set; }
        /// <summary>
        /// Each aging bucket is a CustomMoney object, so its JSON shape is {"value": 1500.0} rather
        /// than a bare number. A null property is written as null, which is not the same as a
        /// CustomMoney whose Value is null, written as {"value": null}.
        /// </summary>
        [JsonProperty("aging30")]
        public CustomMoney Aging30 { get; set; }
        [JsonProperty("aging60")]
        public CustomMoney Aging60 { get; set; }
        [JsonProperty("aging90")]
        public CustomMoney Aging90 { get; set; }
        /// <summary>
        /// Links to other records use reference classes that serialize as an object with name and
        /// id keys. For example, new AtpFaturamentoEntityReference("X", id) is written as
        /// {"name":"X","id":"&lt;guid&gt;"}, and a null property is written as null.
        /// </summary>
        [JsonProperty("atpFaturamentoId")]
        public AtpFaturamentoEntityReference AtpFaturamentoId { get; set; }
        [JsonProperty("atpFrotaId")]
        public AtpFrotaEntityReference AtpFrotaId { get; set; }
        [JsonProperty("atpStContaMainframe")]
        public string AtpStContaMainframe { get; set; }
        [JsonProperty("atpStContaSap")]
        public string AtpStContaSap { get; set; }
        [JsonProperty("atpStrBairro")]
        public string AtpStrBairro { get; set; }
        [JsonProperty("atpStrCep")]
        public string AtpStrCep { get; set; }
        [JsonProperty("atpStrCidade")]
        public string AtpStrCidade { get; set; }
        [JsonProperty("atpStrComplemento")]
        public string AtpStrComplemento { get; set; }
        [JsonProperty("atpStrLogradouro")]
        public string AtpStrLogradouro { get; set; }
        [JsonProperty("atpStrPaisRegiao")]
        public string AtpStrPaisRegiao { get; set; }
        [JsonProperty("atpStrRazaoSocial")]
        public string AtpStrRazaoSocial { get; set; }
        [JsonProperty("businessTypeCode")]
        public BusinessTypeCode BusinessTypeCode { get; set; }
        [JsonProperty("creditLimit")]
        public CustomMoney CreditLimit { get; set; }
        /// <summary>
        /// This nullable flag has three states: true, false, or null when the key is missing or
        /// null. A plain bool would make Newtonsoft throw on a JSON null.
        /// </summary>
        [JsonProperty("creditOnHold")]
        public bool? CreditOnHold { get; set; }
        [JsonProperty("customerSizeCode")]
        public CustomerSizeCodeAccount CustomerSizeCode { get; set; }
        [JsonProperty("customerTypeCode")]
        public CustomerTypeCodeAccount CustomerTypeCode { get; set; }
        [JsonProperty("defaultPriceLevelId")]
        public PriceLevelEntityReference DefaultPriceLevelId { get; set; }
        [JsonProperty("description")]
        public string Description { get; set; }
        /// <summary>
        /// Each contact preference flag is a separate nullable bool read as given; no rule here
        /// ties them together, so DoNotEMail and DoNotBulkEMail may disagree.
        /// </summary>
        [JsonProperty("doNotBulkEMail")]
        public bool? DoNotBulkEMail { get; set; }
        [JsonProperty("doNotBulkPostalMail")]
        public bool? DoNotBulkPostalMail { get; set; }
        [JsonProperty("doNotEMail")]
        public bool? DoNotEMail { get; set; }
        [JsonProperty("doNotFax")]
        public bool? DoNotFax { get; set; }
        [JsonProperty("doNotPhone")]
        public bool? DoNotPhone { get; set; }
        [JsonProperty("doNotPostalMail")]
        public bool? DoNotPostalMail { get; set; }
        [JsonProperty("doNotSendMM")]
        public bool? DoNotSendMM { get; set; }
        [JsonProperty("emailAddress1")]
        public string EmailAddress1 { get; set; }
        [JsonProperty("emailAddress2")]
        public string EmailAddress2 { get; set; }
        [JsonProperty("emailAddress3")]
        public string EmailAddress3 { get; set; }
        [JsonProperty("exchangeRate")]
        public double? ExchangeRate { get; set; }
        [JsonProperty("fax")]
        public string Fax { get; set; }
        [JsonProperty("followEmail")]
        public bool? FollowEmail { get; set; }
        [JsonProperty("ftpSiteURL")]
        public string FtpSiteURL { get; set; }
        [JsonProperty("importSequenceNumber")]
        public int? ImportSequenceNumber { get; set; }
        /// <summary>
        /// Newtonsoft parses DateTime? values from date strings, ISO 8601 by default, and writes
        /// them back in that format; a string that is not a date fails deserialization.
        /// </summary>
        [JsonProperty("lastUsedInCampaign")]
        public DateTime? LastUsedInCampaign { get; set; }
        [JsonProperty("marketCap")]
        public CustomMoney MarketCap { get; set; }
        [JsonProperty("marketingOnly")]
        public bool? MarketingOnly { get; set; }
        /// <summary>
        /// MasterId, MsaManagingPartnerId, MsDynBillingAccount and ParentAccountId all use
        /// AccountEntityReference, so an account points at other account records through a nested
        /// name and id, not a bare GUID.
        /// </summary>
        [JsonProperty("masterId")]
        public AccountEntityReference MasterId { get; set; }
        [JsonProperty("merged")]
        public bool? Merged { get; set; }
        [JsonProperty("modifiedByExternalParty")]
        public ExternalPartyEntityReference ModifiedByExternalParty { get; set; }
        [JsonProperty("msaManagingPartnerId")]
        public AccountEntityReference MsaManagingPartnerId { get; set; }
        [JsonProperty("msDynAccountKpiId")]
        public MsdynAccountKpiItemEntityReference MsDynAccountKpiId { get; set; }
        [JsonProperty("msDynBillingAccount")]
        public AccountEntityReference MsDynBillingAccount { get; set; }
        [JsonProperty("msDynExternalAccountId")]
        public string MsDynExternalAccountId { get; set; }
        [JsonProperty("msDynGdprOptOut")]
        public bool? MsDynGdprOptOut { get; set; }
        [JsonProperty("msDynPreferredResource")]
        public BookableResourceEntityReference MsDynPreferredResource { get; set; }
        [JsonProperty("msDynSalesAccelerationInsightId")]
        public MsdynSalesAccelerationInsightEntityReference MsDynSalesAccelerationInsightId { get; set; }
        [JsonProperty("msDynSalesTaxCode")]
        public MsdynTaxCodeEntityReference MsDynSalesTaxCode { get; set; }
        [JsonProperty("msDynSegmentId")]
        public MsdynSegmentEntityReference MsDynSegmentId { get; set; }
        [JsonProperty("msDynServiceTerritory")]
        public TerritoryEntityReference MsDynServiceTerritory { get; set; }
        [JsonProperty("msDynTaxExempt")]
        public bool? MsDynTaxExempt { get; set; }
        [JsonProperty("msDynTaxExemptNumber")]
        public string MsDynTaxExemptNumber { get; set; }
        [JsonProperty("msdynTravelCharge")]
        public CustomMoney MsdynTravelCharge { get; set; }
        [JsonProperty("msDynWorkHourTemplate")]
        public MsdynWorkHourTemplateEntityReference MsDynWorkHourTemplate { get; set; }
        [JsonProperty("msDynWorkOrderInstructions")]
        public string MsDynWorkOrderInstructions { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
        /// <summary>
        /// Counts such as employees, on-hold time and open deals are int?, so zero and an absent
        /// value stay distinct after deserialization.
        /// </summary>
        [JsonProperty("numberOfEmployees")]
        public int? NumberOfEmployees { get; set; }
        [JsonProperty("onHoldTime")]
        public int? OnHoldTime { get; set; }
        [JsonProperty("openDeals")]
        public int? OpenDeals { get; set; }
        [JsonProperty("openDealsDate")]
        public DateTime? OpenDealsDate { get; set; }
        [JsonProperty("openDealsState")]
        public int? OpenDealsState { get; set; }
        [JsonProperty("openRevenue")]
        public CustomMoney OpenRevenue { get; set; }
        [JsonProperty("openRevenueDate")]
        public DateTime? OpenRevenueDate { get; set; }
        [JsonProperty("openRevenueState")]
        public int? OpenRevenueState { get; set; }
        [JsonProperty("originatingLeadId")]
        public LeadEntityReference OriginatingLeadId { get; set; }
        [JsonProperty("parentAccountId")]
        public AccountEntityReference ParentAccountId { get; set; }
        [JsonProperty("participatesInWorkflow")]
        public bool? ParticipatesInWorkflow { get; set; }
        [JsonProperty("preferredContactMethodCode")]
        public PreferredContactMethodCodeAccount PreferredContactMethodCode { get; set; }
        [JsonProperty("preferredEquipmentId")]
        public EquipmentdReference PreferredEquipmentId { get; set; }
        [JsonProperty("preferredServiceId")]
        public ServiceEntityReference PreferredServiceId { get; set; }
        [JsonProperty("primaryContactId")]
        public ContactEntityReference PrimaryContactId { get; set; }
        [JsonProperty("primarySatoriId")]
        public string PrimarySatoriId { get; set; }
        [JsonProperty("primaryTwitterId")]
        public string PrimaryTwitterId { get; set; }
        /// <summary>
        /// ProcessId and StageId are raw Guid? values rather than reference objects, so they carry
        /// only an id and no name.
        /// </summary>
        [JsonProperty("processId")]
        public Guid? ProcessId { get; set; }
        [JsonProperty("revenue")]
        public CustomMoney Revenue { get; set; }
        [JsonProperty("sharesOutstanding")]
        public int? SharesOutstanding { get; set; }
        [JsonProperty("sic")]
        public string Sic { get; set; }
        [JsonProperty("smAreaOperacionalOnibusId")]
        public SmAreaOperacionalOnibusEntityReference SmAreaOperacionalOnibusId { get; set; }
        [JsonProperty("smBusinessGroupId")]
        public SmBusinessGroupEntityReference SmBusinessGroupId { get; set; }
        [JsonProperty("smCompetitorFleet")]
        public int? SmCompetitorFleet { get; set; }
        [JsonProperty("smConsultorPosVendas")]
        public SystemUserEntityReference SmConsultorPosVendas { get; set; }
        [JsonProperty("smDataAtualizacaoBi")]
        public DateTime? SmDataAtualizacaoBi { get; set; }
        [JsonProperty("smFantasyName")]
        public string SmFantasyName { get; set; }
        [JsonProperty("smFlagBusinessGroup")]
        public bool? SmFlagBusinessGroup { get; set; }
        [JsonProperty("smMbFleet")]
        public int? SmMbFleet { get; set; }
        [JsonProperty("smRegionalOnibusId")]
        public SmRegionalOnibusEntityReference SmRegionalOnibusId { get; set; }
        [JsonProperty("smServiceConsultant")]
        public SystemUserEntityReference SmServiceConsultant { get; set; }
        [JsonProperty("smtLpAreaOperacionalId")]
        public SmBusinessUnitEntityReference SmtLpAreaOperacionalId { get; set; }
        [JsonProperty("smtLpTamanhoDoCliente")]
        public SmtTamanhoDoClienteEntityReference SmtLpTamanhoDoCliente { get; set; }
        [JsonProperty("smtOpTipo")]
        public SmtOpTipo SmtOpTipo { get; set; }
        [JsonProperty("smTotalFleet")]
        public int? SmTotalFleet { get; set; }
        /// <summary>
        /// Document numbers such as CNPJ, CPF and state registration are strings, so leading zeros
        /// and punctuation survive as received; no format or check digit is validated here.
        /// </summary>
        [JsonProperty("smtStCnpj")]
        public string SmtStCnpj { get; set; }
        [JsonProperty("smtStCodigoDealer")]
        public string SmtStCodigoDealer { get; set; }
        [JsonProperty("smtStCpf")]
        public string SmtStCpf { get; set; }
        [JsonProperty("smtStDocumento")]
        public string SmtStDocumento { get; set; }
        [JsonProperty("smInscricaoEstadual")]
        public string SmInscricaoEstadual { get; set; }
        [JsonProperty("stageId")]
        public Guid? StageId { get; set; }
        /// <summary>
        /// StateCode and StatusCode are set independently; this class does not check that a status
        /// fits the state.
        /// </summary>
        [JsonProperty("stateCode")]
        public StateCode StateCode { get; set; }
        [JsonProperty("statusCode")]
        public StatusCode StatusCode { get; set; }
        [JsonProperty("stockExchange")]
        public string StockExchange { get; set; }
        [JsonProperty("teamsFollowed")]
        public int? TeamsFollowed { get; set; }
        [JsonProperty("telephone1")]
        public string Telephone1 { get; set; }
        [JsonProperty("telephone2")]
        public string Telephone2 { get; set; }
        [JsonProperty("telephone3")]
        public string Telephone3 { get; set; }
        /// <summary>
        /// TerritoryCode and TerritoryId are separate properties. TerritoryId uses the same
        /// TerritoryEntityReference type as MsDynServiceTerritory above.
        /// </summary>
        [JsonProperty("territoryCode")]
        public TerritoryCodeAccount TerritoryCode { get; set; }
        [JsonProperty("territoryId")]
        public TerritoryEntityReference TerritoryId { get; set; }
        [JsonProperty("tickerSymbol")]
        public string TickerSymbol { get; set; }
        [JsonProperty("timeSpentByMeOnEmailAndMeetings")]
        public string TimeSpentByMeOnEmailAndMeetings { get; set; }
        [JsonProperty("timeZoneRuleVersionNumber")]
        public int? TimeZoneRuleVersionNumber { get; set; }
        /// <summary>
        /// This names the currency record. The CustomMoney amounts in this class carry only a
        /// number and no currency of their own.
        /// </summary>
        [JsonProperty("transactionCurrencyId")]
        public TransactionCurrencyEntityReference TransactionCurrencyId { get; set; }
        [JsonProperty("traversedPath")]
        public string TraversedPath { get; set; }
        [JsonProperty("websiteURL")]
        public string WebsiteURL { get; set; }
        [JsonProperty("yomiName")]
        public string YomiName { get; set; }

        /// <summary>
        /// Status has no JsonProperty attribute, so it is written under the key "Status" and, when
        /// reading, also matches "status" case-insensitively; it is separate from StatusCode above.
        /// </summary>
        public string Status { get; set; }
    }
}
