/*
 * Defines the XML shape of a promotion request whose root element is message, for use with
 * System.Xml.Serialization.XmlSerializer. The root class holds transaction-level values as
 * attributes and added or voided lines as child elements, and the item, coupon and loyalty-card
 * classes here describe those children. Each optional member has a public ShouldSerializeX method
 * that XmlSerializer calls before writing X, so zero numbers, false flags, empty strings and null
 * children are left out of the output. BeltaroPromoMessageItemAdd also derives its extended price
 * inside property setters, so the order in which UnitPrice, Qty, Magnitude and Xprice are assigned
 * changes the result. Clone makes a shallow copy of the root that shares its child lists and
 * objects with the original.
 */
namespace MelveLin.DTO.Requests.BeltaroPromo.Motor
{
    using System.Xml.Serialization;

    /// <summary>
    /// Root request object with no namespace. Scalar members become attributes of message, and list
    /// or object members become child elements named by their XmlElement attribute. A List member
    /// with XmlElement produces repeated elements directly under message, with no wrapper element
    /// around them.
    /// </summary>
    [System.Serializable()]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Xml.Serialization.XmlType(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false, ElementName = "message")]
    public class BeltaroPromoMessageRequest : System.ICloneable
    {

        /// <summary>
        /// The child-element fields start as null, and nothing in this class creates the lists. A
        /// caller must assign a list before adding entries through a getter such as ItemAdd,
        /// otherwise the Add call is made on null.
        /// </summary>
        private System.Collections.Generic.List<BeltaroPromoMessageItemAdd> ItemAddField;

        private System.Collections.Generic.List<BeltaroPromoMessageItemVoid> ItemVoidField;

        /// <summary>
        /// Coupon and customer children are single objects rather than lists, so each message
        /// carries at most one coupon-add, coupon-void, customer-add and customer-void element.
        /// </summary>
        private BeltaroPromoMessageCouponAdd CouponAddField;

        private BeltaroPromoMessageCouponVoid CouponVoidField;

        private System.Collections.Generic.List<BeltaroPromoMessageLoyaltycardAdd> LoyaltycardAddField;

        private System.Collections.Generic.List<BeltaroPromoMessageLoyaltycardVoid> LoyaltycardVoidField;

        private BeltaroPromoMessageCustomerAdd CustomerAddField;

        private BeltaroPromoMessageCustomerVoid CustomerVoidField;

        private System.Collections.Generic.List<BeltaroPromoMessagePaymentAdd> PaymentAddField;

        private System.Collections.Generic.List<BeltaroPromoMessagePaymentVoid> PaymentVoidField;

        private System.Collections.Generic.List<BeltaroPromoMessageEventAdd> EventAddField;

        private System.Collections.Generic.List<BeltaroPromoMessageEventVoid> EventVoidField;

        private System.Collections.Generic.List<BeltaroPromoMessageBenefitAdd> BenefitAddField;

        private System.Collections.Generic.List<BeltaroPromoMessageBenefitVoid> BenefitVoidField;

        /// <summary>
        /// CompanyId, Store, Terminal, Datetime and MessageId have no ShouldSerialize method. The
        /// serializer therefore applies its default handling to them, and an empty string is not
        /// filtered out the way it is for Channel or Status.
        /// </summary>
        private string CompanyIdField;

        private string StoreField;

        private string ChannelField;

        private string TerminalField;

        /// <summary>
        /// Backing field for the Datetime property. The value is kept and written as the string
        /// that was assigned, with no date parsing or formatting in this class.
        /// </summary>
        private string DateTimeField;

        private string MessageIdField;

        /// <summary>
        /// Flag fields default to false. The matching ShouldSerialize methods return the flag
        /// itself, so VoidTrx, Response, Evaluate, Suggest, SuggestPerType, SuggestExtended,
        /// Offline and LimitBalances appear in the XML only when true.
        /// </summary>
        private bool VoidTrxField;

        private bool ResponseField;

        /// <summary>
        /// InitTck is the one flag with no ShouldSerialize method, so init-tck is written whether
        /// it is true or false.
        /// </summary>
        private bool InitTckField;

        private bool EvaluateField;

        private string StatusField;

        private string MsgVersionField;

        private string MapVersionField;

        private bool SuggestField;

        /// <summary>
        /// SuggestSeq is written only when positive. Its default of 0 and any negative value are
        /// left out.
        /// </summary>
        private int SuggestSeqField;

        private string SuggestSeqTypeField;

        private bool SuggestPerTypeField;

        private string SuggestFilterTypeField;

        private bool SuggestExtendedField;

        private bool OfflineField;

        private string OriginalTransactionField;

        /// <summary>
        /// ChosenOption defaults to 0, and ShouldSerializeChosenOption tests greater than -1. A new
        /// message therefore writes chosenOption="0", and a caller must assign -1 or another
        /// negative value to leave the attribute out.
        /// </summary>
        private long ChosenOptionField;

        private string StoreChainField;

        private string FormatField;

        private string ZoneField;

        private string SubZoneField;

        private string TenderGroupCodeField;

        private string CurrencyCodeField;

        private bool LimitBalancesField;


        /// <summary>
        /// XmlSerializer finds these methods by the name ShouldSerialize followed by the property
        /// name. If a property is renamed without its method, the serializer falls back to its
        /// default handling for that member.
        /// </summary>
        public bool ShouldSerializeItemAdd()
        {
            // A non-null but empty list passes this check. It still adds no item-add elements,
            // because each list entry becomes one element.
            return this.ItemAdd != null;
        }

        public bool ShouldSerializeItemVoid()
        {
            return this.ItemVoid != null;
        }

        /// <summary>
        /// For the single-object children the check is plain null. Any assigned instance is
        /// written, even one whose own members are all defaults.
        /// </summary>
        public bool ShouldSerializeCouponAdd()
        {
            return this.CouponAdd != null;
        }

        public bool ShouldSerializeCouponVoid()
        {
            return this.CouponVoid != null;
        }

        public bool ShouldSerializeLoyaltycardAdd()
        {
            return this.LoyaltycardAdd != null;
        }

        public bool ShouldSerializeLoyaltycardVoid()
        {
            return this.LoyaltycardVoid != null;
        }

        public bool ShouldSerializeCustomerAdd()
        {
            return this.CustomerAdd != null;
        }

        public bool ShouldSerializeCustomerVoid()
        {
            return this.CustomerVoid != null;
        }

        /// <summary>
        /// Payment, event and benefit lists follow the same rule as the item lists: null is omitted
        /// and each entry becomes one element.
        /// </summary>
        public bool ShouldSerializePaymentAdd()
        {
            return this.PaymentAdd != null;
        }

        public bool ShouldSerializePaymentVoid()
        {
            return this.PaymentVoid != null;
        }

        public bool ShouldSerializeEventAdd()
        {
            return this.EventAdd != null;
        }

        public bool ShouldSerializeEventVoid()
        {
            return this.EventVoid != null;
        }

        public bool ShouldSerializeBenefitAdd()
        {
            return this.BenefitAdd != null;
        }

        public bool ShouldSerializeBenefitVoid()
        {
            return this.BenefitVoid != null;
        }

        /// <summary>
        /// String members use IsNullOrEmpty, so an empty string is treated the same as null and no
        /// channel="" attribute is produced.
        /// </summary>
        public bool ShouldSerializeChannel()
        {
            return !string.IsNullOrEmpty(this.Channel);
        }

        /// <summary>
        /// The attribute can only appear as void-trx="true". When it is absent on reading, the
        /// field keeps its default false, so a round trip preserves the value.
        /// </summary>
        public bool ShouldSerializeVoidTrx()
        {
            return this.VoidTrx;
        }

        public bool ShouldSerializeResponse()
        {
            return this.Response;
        }

        public bool ShouldSerializeEvaluate()
        {
            return this.Evaluate;
        }

        /// <summary>
        /// Status, MsgVersion and MapVersion are tested separately, so any of them may be written
        /// without the others.
        /// </summary>
        public bool ShouldSerializeStatus()
        {
            return !string.IsNullOrEmpty(this.Status);
        }

        public bool ShouldSerializeMsgVersion()
        {
            return !string.IsNullOrEmpty(this.MsgVersion);
        }

        public bool ShouldSerializeMapVersion()
        {
            return !string.IsNullOrEmpty(this.MapVersion);
        }

        public bool ShouldSerializeSuggest()
        {
            return this.Suggest;
        }

        /// <summary>
        /// The test is strictly greater than zero: SuggestSeq 1 is written, while 0 and -3 are not.
        /// </summary>
        public bool ShouldSerializeSuggestSeq()
        {
            return this.SuggestSeq > 0;
        }

        public bool ShouldSerializeSuggestSeqType()
        {
            return !string.IsNullOrEmpty(this.SuggestSeqType);
        }

        public bool ShouldSerializeSuggestPerType()
        {
            return this.SuggestPerType;
        }

        public bool ShouldSerializeSuggestFilterType()
        {
            return !string.IsNullOrEmpty(this.SuggestFilterType);
        }

        public bool ShouldSerializeSuggestExtended()
        {
            return this.SuggestExtended;
        }

        public bool ShouldSerializeOffline()
        {
            return this.Offline;
        }

        /// <summary>
        /// OriginalTransaction is omitted when null or empty, so an unset value and an empty one
        /// give the same XML.
        /// </summary>
        public bool ShouldSerializeOriginalTransaction()
        {
            return !string.IsNullOrEmpty(this.OriginalTransaction);
        }

        public bool ShouldSerializeChosenOption()
        {
            // Example: ChosenOption 0 returns true and is written, ChosenOption 5 is written, and
            // ChosenOption -1 returns false and is omitted.
            return this.ChosenOption > -1;
        }

        /// <summary>
        /// StoreChain, Format, Zone, SubZone, TenderGroupCode and CurrencyCode each pass this check
        /// on their own, so any combination of them may appear.
        /// </summary>
        public bool ShouldSerializeStoreChain()
        {
            return !string.IsNullOrEmpty(this.StoreChain);
        }

        public bool ShouldSerializeFormat()
        {
            return !string.IsNullOrEmpty(this.Format);
        }

        public bool ShouldSerializeZone()
        {
            return !string.IsNullOrEmpty(this.Zone);
        }

        public bool ShouldSerializeSubZone()
        {
            return !string.IsNullOrEmpty(this.SubZone);
        }

        public bool ShouldSerializeTenderGroupCode()
        {
            return !string.IsNullOrEmpty(this.TenderGroupCode);
        }

        public bool ShouldSerializeCurrencyCode()
        {
            return !string.IsNullOrEmpty(this.CurrencyCode);
        }

        public bool ShouldSerializeLimitBalances()
        {
            return this.LimitBalances;
        }

        /// <summary>
        /// Each list entry becomes its own item-add element under message. The element name comes
        /// from this attribute string, not from the property name.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("item-add")]
        public System.Collections.Generic.List<BeltaroPromoMessageItemAdd> ItemAdd
        {
            get
            {
                return this.ItemAddField;
            }
            set
            {
                this.ItemAddField = value;
            }
        }

        /// <summary>
        /// Voided items are a separate list of a separate type, written as item-void elements next
        /// to the item-add elements.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("item-void")]
        public System.Collections.Generic.List<BeltaroPromoMessageItemVoid> ItemVoid
        {
            get
            {
                return this.ItemVoidField;
            }
            set
            {
                this.ItemVoidField = value;
            }
        }

        /// <summary>
        /// A single object, so at most one coupon-add element is produced. Assigning null removes
        /// it through ShouldSerializeCouponAdd.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("coupon-add")]
        public BeltaroPromoMessageCouponAdd CouponAdd
        {
            get
            {
                return this.CouponAddField;
            }
            set
            {
                this.CouponAddField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("coupon-void")]
        public BeltaroPromoMessageCouponVoid CouponVoid
        {
            get
            {
                return this.CouponVoidField;
            }
            set
            {
                this.CouponVoidField = value;
            }
        }

        /// <summary>
        /// Loyalty cards are a list, so several loyaltycard-add elements may be written in one
        /// message.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("loyaltycard-add")]
        public System.Collections.Generic.List<BeltaroPromoMessageLoyaltycardAdd> LoyaltycardAdd
        {
            get
            {
                return this.LoyaltycardAddField;
            }
            set
            {
                this.LoyaltycardAddField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("loyaltycard-void")]
        public System.Collections.Generic.List<BeltaroPromoMessageLoyaltycardVoid> LoyaltycardVoid
        {
            get
            {
                return this.LoyaltycardVoidField;
            }
            set
            {
                this.LoyaltycardVoidField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("customer-add")]
        public BeltaroPromoMessageCustomerAdd CustomerAdd
        {
            get
            {
                return this.CustomerAddField;
            }
            set
            {
                this.CustomerAddField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("customer-void")]
        public BeltaroPromoMessageCustomerVoid CustomerVoid
        {
            get
            {
                return this.CustomerVoidField;
            }
            set
            {
                this.CustomerVoidField = value;
            }
        }

        /// <summary>
        /// Payment entries are written as repeated payment-add elements, one per list entry.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("payment-add")]
        public System.Collections.Generic.List<BeltaroPromoMessagePaymentAdd> PaymentAdd
        {
            get
            {
                return this.PaymentAddField;
            }
            set
            {
                this.PaymentAddField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("payment-void")]
        public System.Collections.Generic.List<BeltaroPromoMessagePaymentVoid> PaymentVoid
        {
            get
            {
                return this.PaymentVoidField;
            }
            set
            {
                this.PaymentVoidField = value;
            }
        }

        /// <summary>
        /// Event entries are written as repeated event-add elements, one per list entry.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("event-add")]
        public System.Collections.Generic.List<BeltaroPromoMessageEventAdd> EventAdd
        {
            get
            {
                return this.EventAddField;
            }
            set
            {
                this.EventAddField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("event-void")]
        public System.Collections.Generic.List<BeltaroPromoMessageEventVoid> EventVoid
        {
            get
            {
                return this.EventVoidField;
            }
            set
            {
                this.EventVoidField = value;
            }
        }

        /// <summary>
        /// Benefit entries are written as repeated benefit-add elements, one per list entry.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("benefit-add")]
        public System.Collections.Generic.List<BeltaroPromoMessageBenefitAdd> BenefitAdd
        {
            get
            {
                return this.BenefitAddField;
            }
            set
            {
                this.BenefitAddField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("benefit-void")]
        public System.Collections.Generic.List<BeltaroPromoMessageBenefitVoid> BenefitVoid
        {
            get
            {
                return this.BenefitVoidField;
            }
            set
            {
                this.BenefitVoidField = value;
            }
        }

        /// <summary>
        /// The XML names come from these attribute strings. They mix hyphenated forms such as
        /// void-trx with camelCase forms such as companyId. Renaming a property leaves the XML
        /// unchanged, while editing a string changes the wire name.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("companyId")]
        public string CompanyId
        {
            get
            {
                return this.CompanyIdField;
            }
            set
            {
                this.CompanyIdField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("store")]
        public string Store
        {
            get
            {
                return this.StoreField;
            }
            set
            {
                this.StoreField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("channel")]
        public string Channel
        {
            get
            {
                return this.ChannelField;
            }
            set
            {
                this.ChannelField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("terminal")]
        public string Terminal
        {
            get
            {
                return this.TerminalField;
            }
            set
            {
                this.TerminalField = value;
            }
        }

        /// <summary>
        /// The property is named Datetime and its field DateTimeField. XmlSerializer works only
        /// from the public property, so the attribute name is datetime whatever the field is
        /// called.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("datetime")]
        public string Datetime
        {
            get
            {
                return this.DateTimeField;
            }
            set
            {
                this.DateTimeField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("messageId")]
        public string MessageId
        {
            get
            {
                return this.MessageIdField;
            }
            set
            {
                this.MessageIdField = value;
            }
        }

        /// <summary>
        /// Written only when true; see ShouldSerializeVoidTrx.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("void-trx")]
        public bool VoidTrx
        {
            get
            {
                return this.VoidTrxField;
            }
            set
            {
                this.VoidTrxField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("response")]
        public bool Response
        {
            get
            {
                return this.ResponseField;
            }
            set
            {
                this.ResponseField = value;
            }
        }

        /// <summary>
        /// Unlike every other bool here, init-tck has no suppression method and is written with its
        /// current value, including false.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("init-tck")]
        public bool InitTck
        {
            get
            {
                return this.InitTckField;
            }
            set
            {
                this.InitTckField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("evaluate")]
        public bool Evaluate
        {
            get
            {
                return this.EvaluateField;
            }
            set
            {
                this.EvaluateField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("status")]
        public string Status
        {
            get
            {
                return this.StatusField;
            }
            set
            {
                this.StatusField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("msg-version")]
        public string MsgVersion
        {
            get
            {
                return this.MsgVersionField;
            }
            set
            {
                this.MsgVersionField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("map-version")]
        public string MapVersion
        {
            get
            {
                return this.MapVersionField;
            }
            set
            {
                this.MapVersionField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("suggest")]
        public bool Suggest
        {
            get
            {
                return this.SuggestField;
            }
            set
            {
                this.SuggestField = value;
            }
        }

        /// <summary>
        /// A value of zero or below is treated as unset and omitted by ShouldSerializeSuggestSeq.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("suggest-seq")]
        public int SuggestSeq
        {
            get
            {
                return this.SuggestSeqField;
            }
            set
            {
                this.SuggestSeqField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("suggest-seq-type")]
        public string SuggestSeqType
        {
            get
            {
                return this.SuggestSeqTypeField;
            }
            set
            {
                this.SuggestSeqTypeField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("suggest-per-type")]
        public bool SuggestPerType
        {
            get
            {
                return this.SuggestPerTypeField;
            }
            set
            {
                this.SuggestPerTypeField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("suggest-filter-type")]
        public string SuggestFilterType
        {
            get
            {
                return this.SuggestFilterTypeField;
            }
            set
            {
                this.SuggestFilterTypeField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("suggest-extended")]
        public bool SuggestExtended
        {
            get
            {
                return this.SuggestExtendedField;
            }
            set
            {
                this.SuggestExtendedField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("offline")]
        public bool Offline
        {
            get
            {
                return this.OfflineField;
            }
            set
            {
                this.OfflineField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("originalTransaction")]
        public string OriginalTransaction
        {
            get
            {
                return this.OriginalTransactionField;
            }
            set
            {
                this.OriginalTransactionField = value;
            }
        }

        /// <summary>
        /// Declared as long. The greater-than -1 rule in ShouldSerializeChosenOption means zero
        /// counts as a real choice and is written.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("chosenOption")]
        public long ChosenOption
        {
            get
            {
                return this.ChosenOptionField;
            }
            set
            {
                this.ChosenOptionField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("storeChain")]
        public string StoreChain
        {
            get
            {
                return this.StoreChainField;
            }
            set
            {
                this.StoreChainField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("format")]
        public string Format
        {
            get
            {
                return this.FormatField;
            }
            set
            {
                this.FormatField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("zone")]
        public string Zone
        {
            get
            {
                return this.ZoneField;
            }
            set
            {
                this.ZoneField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("subZone")]
        public string SubZone
        {
            get
            {
                return this.SubZoneField;
            }
            set
            {
                this.SubZoneField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("tenderGroupCode")]
        public string TenderGroupCode
        {
            get
            {
                return this.TenderGroupCodeField;
            }
            set
            {
                this.TenderGroupCodeField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("currencyCode")]
        public string CurrencyCode
        {
            get
            {
                return this.CurrencyCodeField;
            }
            set
            {
                this.CurrencyCodeField = value;
            }
        }

        /// <summary>
        /// Written only when true, like the other suppressed flags.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("limitBalances")]
        public bool LimitBalances
        {
            get
            {
                return this.LimitBalancesField;
            }
            set
            {
                this.LimitBalancesField = value;
            }
        }

        /// <summary>
        /// MemberwiseClone copies field values one level deep. The strings and flags become
        /// independent, but the clone and the original share the same List and child objects, so
        /// adding an entry to the clone's ItemAdd also changes the original. Assigning a new list
        /// to a property of the clone leaves the original's list untouched.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
    }

    /// <summary>
    /// One item-add element. Seq, UnitPrice, Xprice and Qty have no ShouldSerialize method and are
    /// written even when zero. The other numeric members are written only when positive, and the
    /// flags only when true.
    /// </summary>
    [System.Serializable()]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Xml.Serialization.XmlType(AnonymousType = true)]
    public class BeltaroPromoMessageItemAdd
    {
        /// <summary>
        /// Seq has no suppression method, so seq="0" appears when it is never assigned.
        /// </summary>
        private int SeqField;

        private decimal UnitPriceField;

        /// <summary>
        /// Xprice also acts as a marker. While it is zero, the UnitPrice, Qty and Magnitude setters
        /// may fill it in. Once it is non-zero, those setters leave it alone, and only the Xprice
        /// setter can change it.
        /// </summary>
        private decimal XpriceField;

        private int QtyField;

        /// <summary>
        /// When positive, Magnitude takes precedence over Qty as the multiplier in the UnitPrice
        /// setter. The Magnitude setter can also overwrite QtyField.
        /// </summary>
        private decimal MagnitudeField;

        private string CodeField;

        private string BrandField;

        private string SupplierField;

        private bool DiscountableField;

        private string Level1Field;

        private string Level2Field;

        private string Level3Field;

        private string Level4Field;

        private bool DiscontinuousField;

        private bool LowTurnoverField;

        private bool KeyProductField;

        private bool ApplyCatalogRedeemField;

        private decimal TaxesField;

        private int Qty2Field;

        private decimal Price2Field;

        private int Qty3Field;

        private decimal Price3Field;

        private string RedeemOptionField;

        /// <summary>
        /// The test is strictly greater than zero, so a negative Magnitude is left out just like
        /// zero.
        /// </summary>
        public bool ShouldSerializeMagnitude()
        {
            return this.Magnitude > decimal.Zero;
        }

        public bool ShouldSerializeCode()
        {
            return !string.IsNullOrEmpty(this.Code);
        }

        public bool ShouldSerializeBrand()
        {
            return !string.IsNullOrEmpty(this.Brand);
        }

        public bool ShouldSerializeSupplier()
        {
            return !string.IsNullOrEmpty(this.Supplier);
        }

        /// <summary>
        /// Each of these flags is written only when true, so discountable="false" is never emitted.
        /// </summary>
        public bool ShouldSerializeDiscountable()
        {
            return this.Discountable;
        }

        public bool ShouldSerializeLevel1()
        {
            return !string.IsNullOrEmpty(this.Level1);
        }

        public bool ShouldSerializeLevel2()
        {
            return !string.IsNullOrEmpty(this.Level2);
        }

        public bool ShouldSerializeLevel3()
        {
            return !string.IsNullOrEmpty(this.Level3);
        }

        public bool ShouldSerializeLevel4()
        {
            return !string.IsNullOrEmpty(this.Level4);
        }

        public bool ShouldSerializeDiscontinuous()
        {
            return this.Discontinuous;
        }

        public bool ShouldSerializeLowTurnover()
        {
            return this.LowTurnover;
        }

        public bool ShouldSerializeKeyProduct()
        {
            return this.KeyProduct;
        }

        public bool ShouldSerializeApplyCatalogRedeem()
        {
            return this.ApplyCatalogRedeem;
        }

        /// <summary>
        /// Taxes is written only when positive. Zero and negative values are treated as absent.
        /// </summary>
        public bool ShouldSerializeTaxes()
        {
            return this.Taxes > decimal.Zero;
        }

        /// <summary>
        /// Qty2 and Price2 are checked separately, so one can be written without the other. For
        /// example, Qty2 2 with Price2 0 writes qty2 but no price2.
        /// </summary>
        public bool ShouldSerializeQty2()
        {
            return this.Qty2 > 0;
        }

        public bool ShouldSerializePrice2()
        {
            return this.Price2 > decimal.Zero;
        }

        /// <summary>
        /// Qty3 and Price3 follow the same independent positive-only rule as Qty2 and Price2.
        /// </summary>
        public bool ShouldSerializeQty3()
        {
            return this.Qty3 > 0;
        }

        public bool ShouldSerializePrice3()
        {
            return this.Price3 > decimal.Zero;
        }

        public bool ShouldSerializeRedeemOption()
        {
            return !string.IsNullOrEmpty(this.RedeemOption);
        }

        [System.Xml.Serialization.XmlAttributeAttribute("seq")]
        public int Seq
        {
            get
            {
                return this.SeqField;
            }
            set
            {
                this.SeqField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("unitprice")]
        public decimal UnitPrice
        {
            get
            {
                return this.UnitPriceField;
            }
            set
            {
                // The field is stored before the derivation below, so UnitPrice always keeps the
                // assigned value even when no Xprice is derived.
                this.UnitPriceField = value;

                // The product is computed only while Xprice is still zero, so an Xprice assigned
                // earlier wins over any derived value.
                if (XpriceField == decimal.Zero)
                {
                    // A zero or negative unit price derives nothing and leaves Xprice at zero.
                    if (value > decimal.Zero)
                    {
                        // If neither Qty nor Magnitude is positive yet, nothing is derived here.
                        // The Qty or Magnitude setter fills Xprice in later, once UnitPrice is
                        // known.
                        if (QtyField > 0 || MagnitudeField > decimal.Zero)
                        {
                            // Magnitude wins when positive. With Qty 3 and Magnitude 1.5 assigned
                            // first and then UnitPrice 4, Xprice becomes 6.0, not 12.
                            if (MagnitudeField > decimal.Zero)
                            {
                                XpriceField = this.MagnitudeField * value;
                            }
                            else
                            {
                                // Example: with Qty 4 already set and Magnitude 0, UnitPrice 2.50
                                // gives Xprice 10.00.
                                XpriceField = this.QtyField * value;
                            }
                        }
                    }
                }
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("xprice")]
        public decimal Xprice
        {
            get
            {
                return this.XpriceField;
            }
            set
            {
                // Assigning zero re-arms the derivation, but nothing is recomputed until
                // UnitPrice, Qty or Magnitude is assigned again.
                this.XpriceField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("qty")]
        public int Qty
        {
            get
            {
                return this.QtyField;
            }
            set
            {
                this.QtyField = value;

                // The same derivation runs from the quantity side, multiplying by the new Qty.
                // Later changes do not update a price already set: UnitPrice 2.50 then Qty 4 gives
                // Xprice 10.00, and a later Qty of 5 leaves it at 10.00 unless Xprice is assigned
                // directly.
                if (XpriceField == decimal.Zero && value > 0 && UnitPriceField > decimal.Zero)
                {
                    this.XpriceField = this.UnitPriceField * value;
                }
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("magnitude")]
        public decimal Magnitude
        {
            get
            {
                return this.MagnitudeField;
            }
            set
            {
                this.MagnitudeField = value;

                // Runs before the Qty update below. With UnitPrice 4 and Xprice zero, Magnitude
                // 1.5 sets Xprice to 6.0.
                if (XpriceField == decimal.Zero && value > decimal.Zero && UnitPriceField > decimal.Zero)
                {
                    this.XpriceField = this.UnitPriceField * value;
                }

                // The decimal is turned into text and parsed as an int, both using the current
                // culture, so only text with no fractional part is copied. Magnitude 3 gives Qty
                // 3, while 2.5 leaves Qty unchanged, and so does 3.00, because decimal keeps its
                // scale and prints as "3.00". Magnitude 0 resets Qty to 0. The field is written
                // directly, which skips the Qty setter and its Xprice calculation.
                if (int.TryParse(value.ToString(), out int qty))
                    this.QtyField = qty;
            }
        }

        /// <summary>
        /// Code is written only when non-empty; see ShouldSerializeCode.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("code")]
        public string Code
        {
            get
            {
                return this.CodeField;
            }
            set
            {
                this.CodeField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("brand")]
        public string Brand
        {
            get
            {
                return this.BrandField;
            }
            set
            {
                this.BrandField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("supplier")]
        public string Supplier
        {
            get
            {
                return this.SupplierField;
            }
            set
            {
                this.SupplierField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("discountable")]
        public bool Discountable
        {
            get
            {
                return this.DiscountableField;
            }
            set
            {
                this.DiscountableField = value;
            }
        }

        /// <summary>
        /// Level1 to Level4 are independent strings, each written only when non-empty, so any
        /// subset of them may appear in the element.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("level1")]
        public string Level1
        {
            get
            {
                return this.Level1Field;
            }
            set
            {
                this.Level1Field = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("level2")]
        public string Level2
        {
            get
            {
                return this.Level2Field;
            }
            set
            {
                this.Level2Field = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("level3")]
        public string Level3
        {
            get
            {
                return this.Level3Field;
            }
            set
            {
                this.Level3Field = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("level4")]
        public string Level4
        {
            get
            {
                return this.Level4Field;
            }
            set
            {
                this.Level4Field = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("discontinuous")]
        public bool Discontinuous
        {
            get
            {
                return this.DiscontinuousField;
            }
            set
            {
                this.DiscontinuousField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("lowTurnover")]
        public bool LowTurnover
        {
            get
            {
                return this.LowTurnoverField;
            }
            set
            {
                this.LowTurnoverField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("keyProduct")]
        public bool KeyProduct
        {
            get
            {
                return this.KeyProductField;
            }
            set
            {
                this.KeyProductField = value;
            }
        }

        /// <summary>
        /// Written only when true, like the other item flags.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("applyCatalogRedeem")]
        public bool ApplyCatalogRedeem
        {
            get
            {
                return this.ApplyCatalogRedeemField;
            }
            set
            {
                this.ApplyCatalogRedeemField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("taxes")]
        public decimal Taxes
        {
            get
            {
                return this.TaxesField;
            }
            set
            {
                this.TaxesField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("qty2")]
        public int Qty2
        {
            get
            {
                return this.Qty2Field;
            }
            set
            {
                this.Qty2Field = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("price2")]
        public decimal Price2
        {
            get
            {
                return this.Price2Field;
            }
            set
            {
                this.Price2Field = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("qty3")]
        public int Qty3
        {
            get
            {
                return this.Qty3Field;
            }
            set
            {
                this.Qty3Field = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("price3")]
        public decimal Price3
        {
            get
            {
                return this.Price3Field;
            }
            set
            {
                this.Price3Field = value;
            }
        }

        /// <summary>
        /// RedeemOption is written only when non-empty. An empty string and null give the same XML.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("redeemOption")]
        public string RedeemOption
        {
            get
            {
                return this.RedeemOptionField;
            }
            set
            {
                this.RedeemOptionField = value;
            }
        }
    }

    /// <summary>
    /// One coupon-add element. Seq is written even when zero, Amount and Qty are dropped unless
    /// positive, and Type and Id are dropped unless non-empty.
    /// </summary>
    [System.Serializable()]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Xml.Serialization.XmlType(AnonymousType = true)]
    public class BeltaroPromoMessageCouponAdd
    {
        private int SeqField;

        /// <summary>
        /// A coupon with Amount 0 or a negative amount produces no amount attribute at all.
        /// </summary>
        private decimal AmountField;

        private string TypeField;

        private int QtyField;

        private string IdField;

        public bool ShouldSerializeAmount()
        {
            return this.Amount > decimal.Zero;
        }

        public bool ShouldSerializeType()
        {
            return !string.IsNullOrEmpty(this.Type);
        }

        /// <summary>
        /// A zero or negative Qty is omitted, so an unset quantity and an explicit 0 cannot be told
        /// apart in the XML.
        /// </summary>
        public bool ShouldSerializeQty()
        {
            return this.Qty > 0;
        }

        public bool ShouldSerializeId()
        {
            return !string.IsNullOrEmpty(this.Id);
        }

        [System.Xml.Serialization.XmlAttributeAttribute("seq")]
        public int Seq
        {
            get
            {
                return this.SeqField;
            }
            set
            {
                this.SeqField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("amount")]
        public decimal Amount
        {
            get
            {
                return this.AmountField;
            }
            set
            {
                this.AmountField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("type")]
        public string Type
        {
            get
            {
                return this.TypeField;
            }
            set
            {
                this.TypeField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("qty")]
        public int Qty
        {
            get
            {
                return this.QtyField;
            }
            set
            {
                this.QtyField = value;
            }
        }

        /// <summary>
        /// Id is omitted when null or empty; see ShouldSerializeId.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("id")]
        public string Id
        {
            get
            {
                return this.IdField;
            }
            set
            {
                this.IdField = value;
            }
        }
    }

    /// <summary>
    /// One loyaltycard-add element. Seq, Type and Id have no ShouldSerialize method. Amount,
    /// ChargeAmount, ConsumeAmount, NextExpDate and NextExpValue are written only when positive,
    /// and Status, Reason, Cvv, ValidFrom and ValidTo only when non-empty.
    /// </summary>
    [System.Serializable()]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Xml.Serialization.XmlType(AnonymousType = true)]
    public class BeltaroPromoMessageLoyaltycardAdd
    {

        private int SeqField;

        private string TypeField;

        private string IdField;

        private decimal AmountField;

        /// <summary>
        /// ChargeAmount and ConsumeAmount are checked separately from Amount, so each of the three
        /// amounts may appear alone.
        /// </summary>
        private decimal ChargeAmountField;

        private decimal ConsumeAmountField;

        private string StatusField;

        /// <summary>
        /// NextExpDate is an int, not a date type. It is written only when greater than zero, and
        /// this class does not interpret its value.
        /// </summary>
        private int NextExpDateField;

        /// <summary>
        /// NextExpValue is an int while the other amounts are decimal, so it cannot hold fractional
        /// values.
        /// </summary>
        private int NextExpValueField;

        private string ReasonField;

        /// <summary>
        /// Cvv, ValidFrom and ValidTo are plain strings with no format check in this class, each
        /// written only when non-empty.
        /// </summary>
        private string CvvField;

        private string ValidFromField;

        private string ValidToField;

        public bool ShouldSerializeAmount()
        {
            return this.Amount > decimal.Zero;
        }

        public bool ShouldSerializeChargeAmount()
        {
            return this.ChargeAmount > decimal.Zero;
        }

        public bool ShouldSerializeConsumeAmount()
        {
            return this.ConsumeAmount > decimal.Zero;
        }

        public bool ShouldSerializeStatus()
        {
            return !string.IsNullOrEmpty(this.Status);
        }

        /// <summary>
        /// A zero or negative NextExpDate is treated as unset and omitted.
        /// </summary>
        public bool ShouldSerializeNextExpDate()
        {
            return this.NextExpDate > 0;
        }

        public bool ShouldSerializeNextExpValue()
        {
            return this.NextExpValue > 0;
        }

        public bool ShouldSerializeReason()
        {
            return !string.IsNullOrEmpty(this.Reason);
        }

        public bool ShouldSerializeCvv()
        {
            return !string.IsNullOrEmpty(this.Cvv);
        }

        public bool ShouldSerializeValidFrom()
        {
            return !string.IsNullOrEmpty(this.ValidFrom);
        }

        public bool ShouldSerializeValidTo()
        {
            return !string.IsNullOrEmpty(this.ValidTo);
        }

        [System.Xml.Serialization.XmlAttributeAttribute("seq")]
        public int Seq
        {
            get
            {
                return this.SeqField;
            }
            set
            {
                this.SeqField = value;
            }
        }

        /// <summary>
        /// Type has no ShouldSerialize method, unlike Status and Reason, so it follows the
        /// serializer's default handling.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("type")]
        public string Type
        {
            get
            {
                return this.TypeField;
            }
            set
            {
                this.TypeField = value;
            }
        }

        /// <summary>
        /// Id also has no suppression method and is handled by the serializer's default rules.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("id")]
        public string Id
        {
            get
            {
                return this.IdField;
            }
            set
            {
                this.IdField = value;
            }
        }

        /// <summary>
        /// Written only when positive; see ShouldSerializeAmount in this class.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("amount")]
        public decimal Amount
        {
            get
            {
                return this.AmountField;
            }
            set
            {
                this.AmountField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("chargeAmount")]
        public decimal ChargeAmount
        {
            get
            {
                return this.ChargeAmountField;
            }
            set
            {
                this.ChargeAmountField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("consumeAmount")]
        public decimal ConsumeAmount
        {
            get
            {
                return this.ConsumeAmountField;
            }
            set
            {
                this.ConsumeAmountField = value;
            }
        }

        /// <summary>
        /// Status is omitted when null or empty, so an unset status and an empty one give the same
        /// XML.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("status")]
        public string Status
        {
            get
            {
                return this.StatusField;
            }
            set
            {
                this.StatusField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("nextExpDate")]
        public int NextExpDate
        {
            get
            {
                return this.NextExpDateField;
            }
            set
            {
                this.NextExpDateField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("nextExpValue")]
        public int NextExpValue
        {
            get
            {
                return this.NextExpValueField;
            }
            set
            {
                this.NextExpValueField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("reason")]
        public string Reason
        {
            get
            {
                return this.ReasonField;
            }
            set
            {
                this.ReasonField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("cvv")]
        public string Cvv
        {
            get
            {
                return this.CvvField;
            }
            set
            {
                this.CvvField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("validFrom")]
        public string ValidFrom
        {
            get
            {
                return this.ValidFromField;
            }
            set
            {
                this.ValidFromField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("validTo")]
        public string ValidTo
        {
            get
            {
                return this.ValidToField;
            }
            set
            {
                this.ValidToField = value;
            }
        }
    }
}
