/*
 * Describes one contact record as a flat data-transfer object that Newtonsoft.Json fills from JSON
 * and writes back to JSON. A JsonProperty attribute fixes the camelCase key for each property. The
 * class holds no logic: data enters by deserialization or by setting properties and leaves by
 * serialization, and no member depends on another member or on call order. Three parallel address
 * blocks, identity and profile flags, money amounts, references to other records and separately
 * declared option types sit side by side. Nullable value types keep a missing or null key distinct
 * from zero, false or a default value.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    /// <summary>
    /// The class has no constructor. Every property initialised with null! therefore starts out
    /// null, and every nullable value property starts out null as well. The null! initializers only
    /// silence nullable-reference warnings; they create no object. Code that reads a new or partly
    /// deserialized instance must check strings and references for null, even though the compiler
    /// does not ask it to.
    /// </summary>
    public  class ContactDto
    {
        /// <summary>
        /// Each JsonProperty name is the key matched on read and emitted on write. Renaming the C#
        /// property leaves the wire format unchanged. Changing the string changes the emitted key.
        /// Under default settings, incoming JSON that still uses the old key is then silently
        /// ignored on read, unless the two names differ only in letter case, which Newtonsoft
        /// tolerates when matching.
        /// </summary>
        [JsonProperty(PropertyName = "idc")]
        public AccountEntityReference Idc { get; set; } = null!;

        /// <summary>
        /// Declared with ?, so an absent key or a JSON null leaves this property null rather than
        /// holding any particular code value.
        /// </summary>
        [JsonProperty(PropertyName = "accountRoleCode")]
        public AccountRoleCode? AccountRoleCode { get; set; }

        /// <summary>
        /// Nullable, so a record without an address id stays null. A non-nullable Guid would fall
        /// back to its default value, and that default could not be told apart from a value that
        /// was actually sent.
        /// </summary>
        [JsonProperty(PropertyName = "address1AddressId")]
        public Guid? Address1AddressId { get; set; }

        /// <summary>
        /// This property has no ? marker and no initializer, unlike Address2AddressTypeCode and
        /// Address3AddressTypeCode. If its type is a value type, an absent key leaves the type's
        /// default in place, and under default Newtonsoft settings a JSON null fails to convert
        /// instead of being stored.
        /// </summary>
        [JsonProperty(PropertyName = "address1AddressTypeCode")]
        public Address1AddressTypeCodeContact Address1AddressTypeCode { get; set; }

        /// <summary>
        /// The Address1 strings map one to one onto JSON keys with no trimming or validation here.
        /// An empty string arrives as empty, while an absent key leaves null.
        /// </summary>
        [JsonProperty(PropertyName = "address1City")]
        public string Address1City { get; set; } = null!;

        /// <summary>
        /// The composite address is read from its own key, not built from the line, city and postal
        /// properties. Changing those properties in code does not update it, and the reverse is
        /// also true.
        /// </summary>
        [JsonProperty(PropertyName = "address1Composite")]
        public string Address1Composite { get; set; } = null!;

        [JsonProperty(PropertyName = "address1Country")]
        public string Address1Country { get; set; } = null!;

        [JsonProperty(PropertyName = "address1County")]
        public string Address1County { get; set; } = null!;

        [JsonProperty(PropertyName = "address1Fax")]
        public string Address1Fax { get; set; } = null!;

        /// <summary>
        /// Declared like Address1AddressTypeCode, without ?. The same rule applies: an absent key
        /// leaves the default of its type, whereas the address2 and address3 freight codes would
        /// stay null.
        /// </summary>
        [JsonProperty(PropertyName = "address1FreightTermsCode")]
        public Address1FreightTermsCodeContact Address1FreightTermsCode { get; set; }

        /// <summary>
        /// Latitude and longitude are separate nullable doubles. Either one may be set while the
        /// other is null, and no range check is made on either.
        /// </summary>
        [JsonProperty(PropertyName = "address1Latitude")]
        public double? Address1Latitude { get; set; }

        [JsonProperty(PropertyName = "address1Line1")]
        public string Address1Line1 { get; set; } = null!;

        [JsonProperty(PropertyName = "address1Line2")]
        public string Address1Line2 { get; set; } = null!;

        [JsonProperty(PropertyName = "address1Line3")]
        public string Address1Line3 { get; set; } = null!;

        [JsonProperty(PropertyName = "address1Longitude")]
        public double? Address1Longitude { get; set; }

        [JsonProperty(PropertyName = "address1Name")]
        public string Address1Name { get; set; } = null!;

        [JsonProperty(PropertyName = "address1PostalCode")]
        public string Address1PostalCode { get; set; } = null!;

        [JsonProperty(PropertyName = "address1PostOfficeBox")]
        public string Address1PostOfficeBox { get; set; } = null!;

        [JsonProperty(PropertyName = "address1PrimaryContactName")]
        public string Address1PrimaryContactName { get; set; } = null!;

        /// <summary>
        /// Also declared without ?, so it behaves like the other two non-nullable Address1 codes
        /// above when the key is missing or null.
        /// </summary>
        [JsonProperty(PropertyName = "address1ShippingMethodCode")]
        public Address1ShippingMethodCodeContact Address1ShippingMethodCode { get; set; }

        [JsonProperty(PropertyName = "address1StateOrProvince")]
        public string Address1StateOrProvince { get; set; } = null!;

        [JsonProperty(PropertyName = "address1Telephone1")]
        public string Address1Telephone1 { get; set; } = null!;

        [JsonProperty(PropertyName = "address1Telephone2")]
        public string Address1Telephone2 { get; set; } = null!;

        [JsonProperty(PropertyName = "address1Telephone3")]
        public string Address1Telephone3 { get; set; } = null!;

        [JsonProperty(PropertyName = "address1UpsZone")]
        public string Address1UpsZone { get; set; } = null!;

        /// <summary>
        /// A nullable whole number that is passed through as received. Nothing here converts or
        /// checks the offset, so its unit and range are whatever the JSON producer sends.
        /// </summary>
        [JsonProperty(PropertyName = "address1UtcOffset")]
        public int? Address1UtcOffset { get; set; }

        /// <summary>
        /// The Address2 block mirrors the Address1 block key for key. The one difference is that
        /// its type, freight and shipping codes are declared with ?. A change made to one block's
        /// shape is not carried to the other blocks.
        /// </summary>
        [JsonProperty(PropertyName = "address2AddressId")]
        public Guid? Address2AddressId { get; set; }

        /// <summary>
        /// Nullable, so an absent key stays null here, while the matching Address1 property keeps
        /// its type's default.
        /// </summary>
        [JsonProperty(PropertyName = "address2AddressTypeCode")]
        public Address2AddressTypeCodeContact? Address2AddressTypeCode { get; set; }

        [JsonProperty(PropertyName = "address2City")]
        public string Address2City { get; set; } = null!;

        [JsonProperty(PropertyName = "address2Composite")]
        public string Address2Composite { get; set; } = null!;

        [JsonProperty(PropertyName = "address2Country")]
        public string Address2Country { get; set; } = null!;

        [JsonProperty(PropertyName = "address2County")]
        public string Address2County { get; set; } = null!;

        [JsonProperty(PropertyName = "address2Fax")]
        public string Address2Fax { get; set; } = null!;

        [JsonProperty(PropertyName = "address2FreightTermsCode")]
        public Address2FreightTermsCodeContact? Address2FreightTermsCode { get; set; }

        [JsonProperty(PropertyName = "address2Latitude")]
        public double? Address2Latitude { get; set; }

        [JsonProperty(PropertyName = "address2Line1")]
        public string Address2Line1 { get; set; } = null!;

        [JsonProperty(PropertyName = "address2Line2")]
        public string Address2Line2 { get; set; } = null!;

        [JsonProperty(PropertyName = "address2Line3")]
        public string Address2Line3 { get; set; } = null!;

        [JsonProperty(PropertyName = "address2Longitude")]
        public double? Address2Longitude { get; set; }

        [JsonProperty(PropertyName = "address2Name")]
        public string Address2Name { get; set; } = null!;

        [JsonProperty(PropertyName = "address2PostalCode")]
        public string Address2PostalCode { get; set; } = null!;

        [JsonProperty(PropertyName = "address2PostOfficeBox")]
        public string Address2PostOfficeBox { get; set; } = null!;

        [JsonProperty(PropertyName = "address2PrimaryContactName")]
        public string Address2PrimaryContactName { get; set; } = null!;

        [JsonProperty(PropertyName = "address2ShippingMethodCode")]
        public Address2ShippingMethodCodeContact? Address2ShippingMethodCode { get; set; }

        [JsonProperty(PropertyName = "address2StateOrProvince")]
        public string Address2StateOrProvince { get; set; } = null!;

        [JsonProperty(PropertyName = "address2Telephone1")]
        public string Address2Telephone1 { get; set; } = null!;

        [JsonProperty(PropertyName = "address2Telephone2")]
        public string Address2Telephone2 { get; set; } = null!;

        [JsonProperty(PropertyName = "address2Telephone3")]
        public string Address2Telephone3 { get; set; } = null!;

        [JsonProperty(PropertyName = "address2UpsZone")]
        public string Address2UpsZone { get; set; } = null!;

        [JsonProperty(PropertyName = "address2UtcOffset")]
        public int? Address2UtcOffset { get; set; }

        /// <summary>
        /// The Address3 block repeats the same layout. Its code properties, however, use types
        /// named without the Contact suffix that the first two blocks use. Code that copies codes
        /// between blocks must therefore handle each block's types separately.
        /// </summary>
        [JsonProperty(PropertyName = "address3AddressId")]
        public Guid? Address3AddressId { get; set; }

        [JsonProperty(PropertyName = "address3AddressTypeCode")]
        public Address3AddressTypeCode? Address3AddressTypeCode { get; set; }

        [JsonProperty(PropertyName = "address3City")]
        public string Address3City { get; set; } = null!;

        [JsonProperty(PropertyName = "address3Composite")]
        public string Address3Composite { get; set; } = null!;

        [JsonProperty(PropertyName = "address3Country")]
        public string Address3Country { get; set; } = null!;

        [JsonProperty(PropertyName = "address3County")]
        public string Address3County { get; set; } = null!;

        [JsonProperty(PropertyName = "address3Fax")]
        public string Address3Fax { get; set; } = null!;

        [JsonProperty(PropertyName = "address3FreightTermsCode")]
        public Address3FreightTermsCode? Address3FreightTermsCode { get; set; }

        [JsonProperty(PropertyName = "address3Latitude")]
        public double? Address3Latitude { get; set; }

        [JsonProperty(PropertyName = "address3Line1")]
        public string Address3Line1 { get; set; } = null!;

        [JsonProperty(PropertyName = "address3Line2")]
        public string Address3Line2 { get; set; } = null!;

        [JsonProperty(PropertyName = "address3Line3")]
        public string Address3Line3 { get; set; } = null!;

        [JsonProperty(PropertyName = "address3Longitude")]
        public double? Address3Longitude { get; set; }

        [JsonProperty(PropertyName = "address3Name")]
        public string Address3Name { get; set; } = null!;

        [JsonProperty(PropertyName = "address3PostalCode")]
        public string Address3PostalCode { get; set; } = null!;

        [JsonProperty(PropertyName = "address3PostOfficeBox")]
        public string Address3PostOfficeBox { get; set; } = null!;

        [JsonProperty(PropertyName = "address3PrimaryContactName")]
        public string Address3PrimaryContactName { get; set; } = null!;

        /// <summary>
        /// Nullable like its address2 counterpart, though declared with a different type.
        /// </summary>
        [JsonProperty(PropertyName = "address3ShippingMethodCode")]
        public Address3ShippingMethodCode? Address3ShippingMethodCode { get; set; }

        [JsonProperty(PropertyName = "address3StateOrProvince")]
        public string Address3StateOrProvince { get; set; } = null!;

        [JsonProperty(PropertyName = "address3Telephone1")]
        public string Address3Telephone1 { get; set; } = null!;

        [JsonProperty(PropertyName = "address3Telephone2")]
        public string Address3Telephone2 { get; set; } = null!;

        [JsonProperty(PropertyName = "address3Telephone3")]
        public string Address3Telephone3 { get; set; } = null!;

        [JsonProperty(PropertyName = "address3UpsZone")]
        public string Address3UpsZone { get; set; } = null!;

        [JsonProperty(PropertyName = "address3UtcOffset")]
        public int? Address3UtcOffset { get; set; }

        /// <summary>
        /// The adx-prefixed group mixes nullable flags, counters and timestamps. A null flag means
        /// the key was absent or null. Callers must decide for themselves whether that counts as
        /// false.
        /// </summary>
        [JsonProperty(PropertyName = "adxConfirmRemovePassword")]
        public bool? AdxConfirmRemovePassword { get; set; }

        /// <summary>
        /// Nullable, so an absent count reads as null, not zero. Arithmetic on it needs a null
        /// check or a coalesce first.
        /// </summary>
        [JsonProperty(PropertyName = "adxIdentityAccessFailedCount")]
        public int? AdxIdentityAccessFailedCount { get; set; }

        [JsonProperty(PropertyName = "adxIdentityEmailAddress1Confirmed")]
        public bool? AdxIdentityEmailAddress1Confirmed { get; set; }

        /// <summary>
        /// Newtonsoft parses dates from the JSON text. The resulting DateTimeKind, and any
        /// time-zone shift, depend on the serializer's date settings and not on anything in this
        /// class. The same holds for every DateTime? property below.
        /// </summary>
        [JsonProperty(PropertyName = "adxIdentityLastSuccessfulLogin")]
        public DateTime? AdxIdentityLastSuccessfulLogin { get; set; }

        [JsonProperty(PropertyName = "adxIdentityLocalLoginDisabled")]
        public bool? AdxIdentityLocalLoginDisabled { get; set; }

        [JsonProperty(PropertyName = "adxIdentityLockoutEnabled")]
        public bool? AdxIdentityLockoutEnabled { get; set; }

        [JsonProperty(PropertyName = "adxIdentityLockoutEndDate")]
        public DateTime? AdxIdentityLockoutEndDate { get; set; }

        [JsonProperty(PropertyName = "adxIdentityLogonEnabled")]
        public bool? AdxIdentityLogonEnabled { get; set; }

        [JsonProperty(PropertyName = "adxIdentityMobilePhoneConfirmed")]
        public bool? AdxIdentityMobilePhoneConfirmed { get; set; }

        /// <summary>
        /// These credential-related strings carry no JsonIgnore attribute and no custom converter.
        /// They are therefore read and written whenever an instance is serialized, exactly like
        /// every other property here.
        /// </summary>
        [JsonProperty(PropertyName = "adxIdentityNewPassword")]
        public string AdxIdentityNewPassword { get; set; } = null!;

        [JsonProperty(PropertyName = "adxIdentityPasswordHash")]
        public string AdxIdentityPasswordHash { get; set; } = null!;

        [JsonProperty(PropertyName = "adxIdentitySecurityStamp")]
        public string AdxIdentitySecurityStamp { get; set; } = null!;

        [JsonProperty(PropertyName = "adxIdentityTwoFactorEnabled")]
        public bool? AdxIdentityTwoFactorEnabled { get; set; }

        [JsonProperty(PropertyName = "adxIdentityUsername")]
        public string AdxIdentityUsername { get; set; } = null!;

        [JsonProperty(PropertyName = "adxModifiedByIpAddress")]
        public string AdxModifiedByIpAddress { get; set; } = null!;

        [JsonProperty(PropertyName = "adxModifiedByUsername")]
        public string AdxModifiedByUsername { get; set; } = null!;

        [JsonProperty(PropertyName = "adxOrganizationName")]
        public string AdxOrganizationName { get; set; } = null!;

        /// <summary>
        /// Kept as a raw nullable int, whereas userPreferredLcid further down uses its own
        /// UserPreferredLcid type. Moving a value between the two requires an explicit conversion.
        /// </summary>
        [JsonProperty(PropertyName = "adxPreferredLcid")]
        public int? AdxPreferredLcid { get; set; }

        [JsonProperty(PropertyName = "adxProfileAlert")]
        public bool? AdxProfileAlert { get; set; }

        [JsonProperty(PropertyName = "adxProfileAlertDate")]
        public DateTime? AdxProfileAlertDate { get; set; }

        [JsonProperty(PropertyName = "adxProfileAlertInstructions")]
        public string AdxProfileAlertInstructions { get; set; } = null!;

        [JsonProperty(PropertyName = "adxProfileIsAnonymous")]
        public bool? AdxProfileIsAnonymous { get; set; }

        [JsonProperty(PropertyName = "adxProfileLastActivity")]
        public DateTime? AdxProfileLastActivity { get; set; }

        [JsonProperty(PropertyName = "adxProfileModifiedOn")]
        public DateTime? AdxProfileModifiedOn { get; set; }

        [JsonProperty(PropertyName = "adxPublicProfileCopy")]
        public string AdxPublicProfileCopy { get; set; } = null!;

        /// <summary>
        /// A nullable int, like primaryTimeZone further down. The two are separate keys, and
        /// nothing here keeps them in step.
        /// </summary>
        [JsonProperty(PropertyName = "adxTimeZone")]
        public int? AdxTimeZone { get; set; }

        /// <summary>
        /// The aging amounts use CustomMoney, a reference type, since it accepts null!. An absent
        /// key leaves the property null, so check for null before reading its members.
        /// </summary>
        [JsonProperty(PropertyName = "aging30")]
        public CustomMoney Aging30 { get; set; } = null!;

        [JsonProperty(PropertyName = "aging60")]
        public CustomMoney Aging60 { get; set; } = null!;

        [JsonProperty(PropertyName = "aging90")]
        public CustomMoney Aging90 { get; set; } = null!;

        [JsonProperty(PropertyName = "anniversary")]
        public DateTime? Anniversary { get; set; }

        /// <summary>
        /// Same CustomMoney type as the aging amounts, with the same rule: null when the key is
        /// missing.
        /// </summary>
        [JsonProperty(PropertyName = "annualIncome")]
        public CustomMoney AnnualIncome { get; set; } = null!;

        [JsonProperty(PropertyName = "area")]
        public string Area { get; set; } = null!;

        [JsonProperty(PropertyName = "assistantName")]
        public string AssistantName { get; set; } = null!;

        [JsonProperty(PropertyName = "assistantPhone")]
        public string AssistantPhone { get; set; } = null!;

        /// <summary>
        /// The atp-prefixed group holds its own address, login and document strings alongside the
        /// standard address blocks. Nothing here copies values between the two sets, so each set is
        /// filled only from its own keys.
        /// </summary>
        [JsonProperty(PropertyName = "atpBlAcessoAoPortal")]
        public bool? AtpBlAcessoAoPortal { get; set; }

        [JsonProperty(PropertyName = "atpDataAtivacao")]
        public DateTime? AtpDataAtivacao { get; set; }

        [JsonProperty(PropertyName = "atpDataEnvioLogin")]
        public DateTime? AtpDataEnvioLogin { get; set; }

        [JsonProperty(PropertyName = "atpLogin")]
        public string AtpLogin { get; set; } = null!;

        /// <summary>
        /// Nullable, so a contact sent without this key keeps null rather than a default option.
        /// </summary>
        [JsonProperty(PropertyName = "atpOpCargo")]
        public AtpOpCargo? AtpOpCargo { get; set; }

        [JsonProperty(PropertyName = "atpSenha")]
        public string AtpSenha { get; set; } = null!;

        [JsonProperty(PropertyName = "atpStContaMainframe")]
        public string AtpStContaMainframe { get; set; } = null!;

        /// <summary>
        /// The key keeps the uppercase letters exactly as written in the attribute. On write this
        /// exact spelling is emitted; on read Newtonsoft also accepts a key that differs only in
        /// case.
        /// </summary>
        [JsonProperty(PropertyName = "atpStContaSAP")]
        public string AtpStContaSAP { get; set; } = null!;

        [JsonProperty(PropertyName = "atpStCpf")]
        public string AtpStCpf { get; set; } = null!;

        [JsonProperty(PropertyName = "atpStrBairro")]
        public string AtpStrBairro { get; set; } = null!;

        [JsonProperty(PropertyName = "atpStrCep")]
        public string AtpStrCep { get; set; } = null!;

        [JsonProperty(PropertyName = "atpStrCidade")]
        public string AtpStrCidade { get; set; } = null!;

        [JsonProperty(PropertyName = "atpStrComplemento")]
        public string AtpStrComplemento { get; set; } = null!;

        [JsonProperty(PropertyName = "atpStrEmail")]
        public string AtpStrEmail { get; set; } = null!;

        [JsonProperty(PropertyName = "atpStrEstado")]
        public string AtpStrEstado { get; set; } = null!;

        [JsonProperty(PropertyName = "atpStrLogradouro")]
        public string AtpStrLogradouro { get; set; } = null!;

        [JsonProperty(PropertyName = "atpStrPais")]
        public string AtpStrPais { get; set; } = null!;

        [JsonProperty(PropertyName = "atpStrTelefone")]
        public string AtpStrTelefone { get; set; } = null!;

        /// <summary>
        /// A nullable date, so null means the key was absent or null. The date handling described
        /// at adxIdentityLastSuccessfulLogin applies.
        /// </summary>
        [JsonProperty(PropertyName = "birthdate")]
        public DateTime? Birthdate { get; set; }

        [JsonProperty(PropertyName = "business2")]
        public string Business2 { get; set; } = null!;

        [JsonProperty(PropertyName = "businessCard")]
        public string BusinessCard { get; set; } = null!;

        [JsonProperty(PropertyName = "businessCardAttributes")]
        public string BusinessCardAttributes { get; set; } = null!;

        [JsonProperty(PropertyName = "callback")]
        public string Callback { get; set; } = null!;

        [JsonProperty(PropertyName = "childrensNames")]
        public string ChildrensNames { get; set; } = null!;

        [JsonProperty(PropertyName = "company")]
        public string Company { get; set; } = null!;

        /// <summary>
        /// Unlike idc, which holds a reference object, idcc carries only a nullable Guid. They are
        /// separate keys, and nothing here checks that the two agree.
        /// </summary>
        [JsonProperty(PropertyName = "idcc")]
        public Guid? Idcc { get; set; }

        [JsonProperty(PropertyName = "contactIdBCRM")]
        public string ContactIdBCRM { get; set; } = null!;

        /// <summary>
        /// One of several properties typed as an entity-reference class. Each is a reference type
        /// initialised to null!, so it is null whenever the key is missing.
        /// </summary>
        [JsonProperty(PropertyName = "contactKpiId")]
        public MsdynContactKpiItemEntityReference ContactKpiId { get; set; } = null!;

        /// <summary>
        /// Held as a nullable double rather than as CustomMoney like the aging and income amounts.
        /// It is therefore written as a bare JSON number, or as null.
        /// </summary>
        [JsonProperty(PropertyName = "creditLimit")]
        public double? CreditLimit { get; set; }

        [JsonProperty(PropertyName = "creditOnHold")]
        public bool? CreditOnHold { get; set; }

        /// <summary>
        /// Nullable, while customerTypeCode just below has no ?. The two therefore differ when
        /// their keys are absent: this one stays null, the other keeps its type's default.
        /// </summary>
        [JsonProperty(PropertyName = "customerSizeCode")]
        public CustomerSizeCodeContact? CustomerSizeCode { get; set; }

        /// <summary>
        /// No ? marker. If the type is a value type, a missing key yields its default and a JSON
        /// null fails conversion under default settings.
        /// </summary>
        [JsonProperty(PropertyName = "customerTypeCode")]
        public CustomerTypeCodeContact CustomerTypeCode { get; set; }

        [JsonProperty(PropertyName = "decisionInfluenceTag")]
        public DecisionInfluenceTag? DecisionInfluenceTag { get; set; }

        [JsonProperty(PropertyName = "defaultPriceLevelId")]
        public PriceLevelEntityReference DefaultPriceLevelId { get; set; } = null!;

        [JsonProperty(PropertyName = "department")]
        public string Department { get; set; } = null!;

        [JsonProperty(PropertyName = "description")]
        public string Description { get; set; } = null!;

        /// <summary>
        /// The do-not flags are tri-state. True and false come from the JSON, and null means the
        /// key was absent or null, which is neither an opt-in nor an opt-out here.
        /// </summary>
        [JsonProperty(PropertyName = "doNotBulkEmail")]
        public bool? DoNotBulkEmail { get; set; }

        [JsonProperty(PropertyName = "doNotBulkPostalMail")]
        public bool? DoNotBulkPostalMail { get; set; }

        [JsonProperty(PropertyName = "doNotEmail")]
        public bool? DoNotEmail { get; set; }

        [JsonProperty(PropertyName = "doNotFax")]
        public bool? DoNotFax { get; set; }

        [JsonProperty(PropertyName = "doNotPhone")]
        public bool? DoNotPhone { get; set; }

        [JsonProperty(PropertyName = "doNotPostalMail")]
        public bool? DoNotPostalMail { get; set; }

        [JsonProperty(PropertyName = "doNotSendMM")]
        public bool? DoNotSendMM { get; set; }

        [JsonProperty(PropertyName = "educationCode")]
        public EducationCode? EducationCode { get; set; }

        [JsonProperty(PropertyName = "emailAddress1")]
        public string EmailAddress1 { get; set; } = null!;

        [JsonProperty(PropertyName = "emailAddress2")]
        public string EmailAddress2 { get; set; } = null!;

        [JsonProperty(PropertyName = "emailAddress3")]
        public string EmailAddress3 { get; set; } = null!;

        [JsonProperty(PropertyName = "employeeId")]
        public string EmployeeId { get; set; } = null!;

        [JsonProperty(PropertyName = "entityImageId")]
        public Guid? EntityImageId { get; set; }

        /// <summary>
        /// A nullable double that is passed through unchanged. Nothing in this class applies it to
        /// any of the money properties.
        /// </summary>
        [JsonProperty(PropertyName = "exchangeRate")]
        public double? ExchangeRate { get; set; }

        [JsonProperty(PropertyName = "externalUserIdentifier")]
        public string ExternalUserIdentifier { get; set; } = null!;

        [JsonProperty(PropertyName = "familyStatusCode")]
        public FamilyStatusCode? FamilyStatusCode { get; set; }

        [JsonProperty(PropertyName = "fax")]
        public string Fax { get; set; } = null!;

        [JsonProperty(PropertyName = "firstName")]
        public string FirstName { get; set; } = null!;

        [JsonProperty(PropertyName = "followEmail")]
        public bool? FollowEmail { get; set; }

        [JsonProperty(PropertyName = "ftpSiteUrl")]
        public string FtpSiteUrl { get; set; } = null!;

        /// <summary>
        /// Stored under its own key, separate from the first, middle and last names. It is not
        /// recomputed when those properties change.
        /// </summary>
        [JsonProperty(PropertyName = "fullName")]
        public string FullName { get; set; } = null!;

        [JsonProperty(PropertyName = "gdprOptOut")]
        public bool? GdprOptOut { get; set; }

        [JsonProperty(PropertyName = "genderCode")]
        public GenderCode? GenderCode { get; set; }

        [JsonProperty(PropertyName = "governmentId")]
        public string GovernmentId { get; set; } = null!;

        [JsonProperty(PropertyName = "hasChildrenCode")]
        public HasChildrenCode? HasChildrenCode { get; set; }

        [JsonProperty(PropertyName = "hobbyId")]
        public HobbyId? HobbyId { get; set; }

        [JsonProperty(PropertyName = "home2")]
        public string Home2 { get; set; } = null!;

        [JsonProperty(PropertyName = "importSequenceNumber")]
        public int? ImportSequenceNumber { get; set; }

        [JsonProperty(PropertyName = "isAssistantInOrgChart")]
        public bool? IsAssistantInOrgChart { get; set; }

        [JsonProperty(PropertyName = "isBackOfficeCustomer")]
        public bool? IsBackOfficeCustomer { get; set; }

        [JsonProperty(PropertyName = "isConsultorBradeto")]
        public bool? IsConsultorBradeto { get; set; }

        [JsonProperty(PropertyName = "jobTitle")]
        public string JobTitle { get; set; } = null!;

        [JsonProperty(PropertyName = "lastName")]
        public string LastName { get; set; } = null!;

        [JsonProperty(PropertyName = "lastOnHoldTime")]
        public DateTime? LastOnHoldTime { get; set; }

        [JsonProperty(PropertyName = "lastUsedInCampaign")]
        public DateTime? LastUsedInCampaign { get; set; }

        [JsonProperty(PropertyName = "leadSourceCode")]
        public LeadSourceCodeContact? LeadSourceCode { get; set; }

        [JsonProperty(PropertyName = "managerName")]
        public string ManagerName { get; set; } = null!;

        [JsonProperty(PropertyName = "managerPhone")]
        public string ManagerPhone { get; set; } = null!;

        /// <summary>
        /// Several lookups share the AccountEntityReference type: managingPartnerId, masterId,
        /// parentCustomerId and idc. Swapping one for another compiles without complaint, so take
        /// care to assign the right key.
        /// </summary>
        [JsonProperty(PropertyName = "managingPartnerId")]
        public AccountEntityReference ManagingPartnerId { get; set; } = null!;

        [JsonProperty(PropertyName = "marketingOnly")]
        public bool? MarketingOnly { get; set; }

        [JsonProperty(PropertyName = "masterId")]
        public AccountEntityReference MasterId { get; set; } = null!;

        [JsonProperty(PropertyName = "merged")]
        public bool? Merged { get; set; }

        [JsonProperty(PropertyName = "middleName")]
        public string MiddleName { get; set; } = null!;

        [JsonProperty(PropertyName = "mobilePhone")]
        public string MobilePhone { get; set; } = null!;

        [JsonProperty(PropertyName = "modifiedByExternalParty")]
        public ExternalPartyEntityReference ModifiedByExternalParty { get; set; } = null!;

        [JsonProperty(PropertyName = "nickname")]
        public string Nickname { get; set; } = null!;

        /// <summary>
        /// Nullable, so zero children and an unknown number remain distinguishable.
        /// </summary>
        [JsonProperty(PropertyName = "numberOfChildren")]
        public int? NumberOfChildren { get; set; }

        [JsonProperty(PropertyName = "onHoldTime")]
        public int? OnHoldTime { get; set; }

        [JsonProperty(PropertyName = "originatingLeadId")]
        public LeadEntityReference OriginatingLeadId { get; set; } = null!;

        [JsonProperty(PropertyName = "pager")]
        public string Pager { get; set; } = null!;

        /// <summary>
        /// Typed as a ContactEntityReference, while parentCustomerId just below uses
        /// AccountEntityReference.
        /// </summary>
        [JsonProperty(PropertyName = "parentContactId")]
        public ContactEntityReference ParentContactId { get; set; } = null!;

        [JsonProperty(PropertyName = "parentCustomerId")]
        public AccountEntityReference ParentCustomerId { get; set; } = null!;

        /// <summary>
        /// A plain string sent next to parentCustomerId. Nothing here ties its value to the
        /// referenced object or validates it.
        /// </summary>
        [JsonProperty(PropertyName = "parentCustomerIdType")]
        public string ParentCustomerIdType { get; set; } = null!;

        [JsonProperty(PropertyName = "participatesInWorkflow")]
        public bool? ParticipatesInWorkflow { get; set; }

        [JsonProperty(PropertyName = "paymentTermsCode")]
        public PaymentTermsCodeContact? PaymentTermsCode { get; set; }

        [JsonProperty(PropertyName = "portalTermsAgreementDate")]
        public DateTime? PortalTermsAgreementDate { get; set; }

        [JsonProperty(PropertyName = "preferredAppointmentDayCode")]
        public PreferredAppointmentDayCodeContact? PreferredAppointmentDayCode { get; set; }

        [JsonProperty(PropertyName = "preferredAppointmentTimeCode")]
        public PreferredAppointmentTimeCodeContact? PreferredAppointmentTimeCode { get; set; }

        [JsonProperty(PropertyName = "preferredContactMethodCode")]
        public PreferredContactMethodCodeContact? PreferredContactMethodCode { get; set; }

        /// <summary>
        /// The type name is used as declared elsewhere. Like the other references, the property is
        /// null when the key is absent.
        /// </summary>
        [JsonProperty(PropertyName = "preferredEquipmentId")]
        public EquipmentdReference PreferredEquipmentId { get; set; } = null!;

        [JsonProperty(PropertyName = "preferredServiceId")]
        public ServiceEntityReference PreferredServiceId { get; set; } = null!;

        [JsonProperty(PropertyName = "preferredSystemUserId")]
        public SystemUserEntityReference PreferredSystemUserId { get; set; } = null!;

        /// <summary>
        /// A raw nullable int, with no conversion in this class.
        /// </summary>
        [JsonProperty(PropertyName = "primaryTimeZone")]
        public int? PrimaryTimeZone { get; set; }

        [JsonProperty(PropertyName = "processId")]
        public Guid? ProcessId { get; set; }

        [JsonProperty(PropertyName = "roleId")]
        public RolesEntityReference RoleId { get; set; } = null!;

        [JsonProperty(PropertyName = "salutation")]
        public string Salutation { get; set; } = null!;

        [JsonProperty(PropertyName = "segmentId")]
        public MsdynSegmentEntityReference SegmentId { get; set; } = null!;

        [JsonProperty(PropertyName = "shippingMethodCode")]
        public ShippingMethodCode? ShippingMethodCode { get; set; }

        [JsonProperty(PropertyName = "slaId")]
        public SlaEntityReference SlaId { get; set; } = null!;

        [JsonProperty(PropertyName = "slaInvokedId")]
        public SlaEntityReference SlaInvokedId { get; set; } = null!;

        [JsonProperty(PropertyName = "soccerTeamId")]
        public SoccerTeamId? SoccerTeamId { get; set; }

        [JsonProperty(PropertyName = "spousesName")]
        public string SpousesName { get; set; } = null!;

        [JsonProperty(PropertyName = "stageId")]
        public Guid? StageId { get; set; }

        /// <summary>
        /// Nullable, so a record without a state keeps null rather than a default state value.
        /// </summary>
        [JsonProperty(PropertyName = "stateCode")]
        public StateCode? StateCode { get; set; }

        [JsonProperty(PropertyName = "suffix")]
        public string Suffix { get; set; } = null!;

        [JsonProperty(PropertyName = "systemUserId")]
        public SystemUserEntityReference SystemUserId { get; set; } = null!;

        [JsonProperty(PropertyName = "teamsFollowed")]
        public int? TeamsFollowed { get; set; }

        [JsonProperty(PropertyName = "telephone1")]
        public string Telephone1 { get; set; } = null!;

        [JsonProperty(PropertyName = "telephone2")]
        public string Telephone2 { get; set; } = null!;

        [JsonProperty(PropertyName = "telephone3")]
        public string Telephone3 { get; set; } = null!;

        [JsonProperty(PropertyName = "territoryCode")]
        public TerritoryCodeContact? TerritoryCode { get; set; }

        /// <summary>
        /// The only string declared as string? rather than initialised with null!. At run time it
        /// behaves the same as the others. The difference is at compile time: the compiler warns
        /// when this property is dereferenced without a null check, but not for the others.
        /// </summary>
        [JsonProperty(PropertyName = "timeSpentByMeOnEmailAndMeetings")]
        public string? TimeSpentByMeOnEmailAndMeetings { get; set; }

        /// <summary>
        /// An opaque string passed through as received. Nothing here parses it or checks it against
        /// stageId or processId.
        /// </summary>
        [JsonProperty(PropertyName = "traversedPath")]
        public string TraversedPath { get; set; } = null!;

        /// <summary>
        /// Typed with its own UserPreferredLcid type, unlike the raw int used for adxPreferredLcid.
        /// </summary>
        [JsonProperty(PropertyName = "userPreferredLcid")]
        public UserPreferredLcid? UserPreferredLcid { get; set; }

        [JsonProperty(PropertyName = "websiteUrl")]
        public string WebsiteUrl { get; set; } = null!;

        /// <summary>
        /// The yomi names are separate keys. Like fullName, yomiFullName is not derived from the
        /// name parts.
        /// </summary>
        [JsonProperty(PropertyName = "yomiFirstName")]
        public string YomiFirstName { get; set; } = null!;

        [JsonProperty(PropertyName = "yomiFullName")]
        public string YomiFullName { get; set; } = null!;

        [JsonProperty(PropertyName = "yomiLastName")]
        public string YomiLastName { get; set; } = null!;

        [JsonProperty(PropertyName = "yomiMiddleName")]
        public string YomiMiddleName { get; set; } = null!;

        /// <summary>
        /// The only property without a JsonProperty attribute. Unless a contract resolver renames
        /// members, it is read and written under its C# name, Status, with that capitalisation. The
        /// other keys start with a lowercase letter.
        /// </summary>
        public string Status { get; set; } = null!;
    }
}
