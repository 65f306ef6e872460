/*
 * Gives XmlSerializer the object shapes of a promotion engine's XML reply, plus three plain
 * holders used around that engine. A benefit carries up to four child elements: comboParticipants,
 * apply, notApply and redeemOptions. Each child is a wrapper whose List property receives the
 * repeated item or option elements beneath it. Condition participants (items, customers, coupons)
 * and promo suggestions are bound the same way, one XML attribute per property. No member holds
 * logic; each property only reads or writes its private field, so every value rule comes from how
 * XmlSerializer turns attribute text into the declared C# type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using MelveLin.DTO.Models.Pecas.Compartilhado;
using MelveLin.DTO.Results.SisLog;

namespace MelveLin.DTO.Results.BeltaroPromo.Motor
{
    /// <summary>
    /// One participating item of a promotion condition. The quoted name in each XmlAttribute, not
    /// the C# property name, decides which XML attribute binds here, so a property can be renamed
    /// safely but editing a quoted name silently breaks the mapping. AnonymousType keeps the type
    /// from getting a named schema type of its own. Serializable lets runtime serializers copy the
    /// private fields, and DesignerCategory code makes Visual Studio open the class as code rather
    /// than in a designer.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [Serializable()]
    [DesignerCategory("code")]
    public class BeltaroPromoConditionParticipantsItemResult
    {

        /// <summary>
        /// Backing field for code. Because it is an int, a missing attribute leaves 0, and text
        /// that is not a whole number, such as "12.0", makes the whole Deserialize call throw.
        /// </summary>
        private int codeField;

        /// <summary>
        /// String attributes take the XML text as it stands. An absent attribute leaves null, and a
        /// null value is left out when the object is serialized back.
        /// </summary>
        private string brandField;

        /// <summary>
        /// xprice is read as an XML decimal with invariant rules, so "12.50" gives 12.50, while
        /// "12,50", "1,000.5" or an exponent form like "1E2" fails the read.
        /// </summary>
        private decimal xpriceField;

        /// <summary>
        /// Value-type attributes such as this one are written even when 0, so serialized output
        /// cannot tell 0 apart from an attribute that was never received.
        /// </summary>
        private decimal magnitudeField;

        private string familyField;

        /// <summary>
        /// A lowercase type attribute also appears on customers, coupons and benefits; each class
        /// binds it on its own, and nothing checks its text against a fixed set.
        /// </summary>
        private string typeField;

        private string deptField;

        /// <summary>
        /// qty is a decimal, not an int, so a fractional quantity such as 1.5 reads without error,
        /// while seq below must be a whole number.
        /// </summary>
        private decimal qtyField;

        /// <summary>
        /// Nothing in these classes checks that seq values are unique or in order across items.
        /// </summary>
        private int seqField;

        /// <summary>
        /// The same pattern repeats for every property below: an XmlAttribute with an explicit
        /// lowercase name over a property backed by a private field.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("code")]
        public int Code
        {
            get
            {
                return this.codeField;
            }
            set
            {
                this.codeField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("brand")]
        public string Brand
        {
            get
            {
                return this.brandField;
            }
            set
            {
                this.brandField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("xprice")]
        public decimal Xprice
        {
            get
            {
                return this.xpriceField;
            }
            set
            {
                this.xpriceField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("magnitude")]
        public decimal Magnitude
        {
            get
            {
                return this.magnitudeField;
            }
            set
            {
                this.magnitudeField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("family")]
        public string Family
        {
            get
            {
                return this.familyField;
            }
            set
            {
                this.familyField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("type")]
        public string Type
        {
            get
            {
                return this.typeField;
            }
            set
            {
                this.typeField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("dept")]
        public string Dept
        {
            get
            {
                return this.deptField;
            }
            set
            {
                this.deptField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("qty")]
        public decimal Qty
        {
            get
            {
                return this.qtyField;
            }
            set
            {
                this.qtyField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("seq")]
        public int Seq
        {
            get
            {
                return this.seqField;
            }
            set
            {
                this.seqField = value;
            }
        }
    }

    /// <summary>
    /// A customer taking part in a condition, reduced to a sequence number, an integer id and a
    /// free-text type.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [Serializable()]
    [DesignerCategory("code")]
    public class BeltaroPromoConditionParticipantsCustomerResult
    {
        private int seqField;
        /// <summary>
        /// Unlike the string ids of redeem options and suggestions, this id is an int, so an id
        /// containing letters makes deserialization throw.
        /// </summary>
        private int idField;
        private string typeField;

        [System.Xml.Serialization.XmlAttributeAttribute("seq")]
        public int Seq
        {
            get
            {
                return this.seqField;
            }
            set
            {
                this.seqField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("id")]
        public int Id
        {
            get
            {
                return this.idField;
            }
            set
            {
                this.idField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("type")]
        public string Type
        {
            get
            {
                return this.typeField;
            }
            set
            {
                this.typeField = value;
            }
        }
    }

    /// <summary>
    /// A coupon taking part in a condition.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [Serializable()]
    [DesignerCategory("code")]
    public class BeltaroPromoConditionParticipantsCouponResult
    {
        private int seqField;
        private int idField;
        /// <summary>
        /// amount is a string, so any text is accepted and nothing is parsed on read; code that
        /// needs a number must parse it itself, while qty below is parsed as a decimal.
        /// </summary>
        private string amountField;
        private decimal qtyField;
        private string typeField;

        [System.Xml.Serialization.XmlAttributeAttribute("seq")]
        public int Seq
        {
            get
            {
                return this.seqField;
            }
            set
            {
                this.seqField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("id")]
        public int Id
        {
            get
            {
                return this.idField;
            }
            set
            {
                this.idField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("amount")]
        public string Amount
        {
            get
            {
                return this.amountField;
            }
            set
            {
                this.amountField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("qty")]
        public decimal Qty
        {
            get
            {
                return this.qtyField;
            }
            set
            {
                this.qtyField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("type")]
        public string Type
        {
            get
            {
                return this.typeField;
            }
            set
            {
                this.typeField = value;
            }
        }
    }

    /// <summary>
    /// One benefit returned by the engine. Its four child elements are optional: when one is
    /// missing, the matching property stays null, so callers must check before reaching into
    /// Apply.Item and similar lists. Every other value is a flat attribute. An attribute that a
    /// given benefit does not carry leaves a string null and a number 0.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [Serializable()]
    [DesignerCategory("code")]
    public class BeltaroPromoBenefitResult
    {
        /// <summary>
        /// Each child is a list wrapper bound by XmlElement. Null here means the element was absent
        /// on input, and a null child is left out on output.
        /// </summary>
        private BeltaroPromoComboParticipantsResult comboParticipantsField;
        private BeltaroPromoApplyResult applyField;
        private BeltaroPromoNotApplyResult notApplyField;
        private BeltaroPromoRedeemOptionsResult redeemOptionsField;

        /// <summary>
        /// order is a plain integer; nothing in these classes sorts or checks benefits by it.
        /// </summary>
        private int orderField;

        /// <summary>
        /// benefitType, displayMessage, printerMessage and applicationMethod are free text. Nothing
        /// validates them, so an unknown benefit type deserializes without error.
        /// </summary>
        private string benefitTypeField;

        private string displayMessageField;

        private string printerMessageField;

        private string applicationMethodField;

        /// <summary>
        /// baseAmount follows the invariant decimal rules: "250.00" reads as 250.00, and "250,00"
        /// throws.
        /// </summary>
        private decimal baseAmountField;

        /// <summary>
        /// Backs TLOGMessage, whose XML name starts with uppercase TLOG. Matching is case
        /// sensitive, and XmlSerializer skips attributes it does not know, so a tlogMessage
        /// attribute would leave this null with no error.
        /// </summary>
        private string tLOGMessageField;

        private string accountField;

        /// <summary>
        /// nro is held as text, so leading zeros such as "0042" survive, which an int would drop.
        /// </summary>
        private string nroField;

        private string nameField;

        private string unitField;

        /// <summary>
        /// discountAmount and newPrice are separate decimals, and nothing here derives one from the
        /// other or from baseAmount.
        /// </summary>
        private decimal discountAmountField;

        private string prorationMethodField;

        /// <summary>
        /// discountPercentage is the only double among the benefit amounts. It is read as an XML
        /// double, which also accepts exponents and INF, and is stored as a binary approximation,
        /// so 0.1 is not held exactly, unlike the decimals around it.
        /// </summary>
        private double discountPercentageField;

        private decimal newPriceField;

        private string tenderField;

        /// <summary>
        /// limit and limitAmount bind to two different attributes; a benefit that sends only one
        /// leaves the other at 0.
        /// </summary>
        private decimal limitField;

        private string planIdField;

        private string typeField;

        private string bankField;

        /// <summary>
        /// percent (decimal), percentage (string) and discountPercentage (double) bind to three
        /// different XML names and are never kept in step with one another.
        /// </summary>
        private decimal percentField;

        private string percenttypeField;

        /// <summary>
        /// tenderseq is an int, so a value such as "1.0" fails to parse, even though qty-like
        /// fields on the same element accept fractions.
        /// </summary>
        private int tenderseqField;

        /// <summary>
        /// amount is a decimal here but a string on the coupon participant, so the same XML name is
        /// parsed differently depending on which element carries it.
        /// </summary>
        private decimal amountField;

        private decimal itemamountField;

        private decimal paymentAmountField;

        /// <summary>
        /// installments is a decimal, so a count like 3 reads as 3 and a fractional value is also
        /// accepted without rounding.
        /// </summary>
        private decimal installmentsField;

        private decimal benefitedamountField;

        /// <summary>
        /// factor, like the other decimals, rejects thousands separators: "1000.5" reads as 1000.5
        /// and "1,000.5" throws.
        /// </summary>
        private decimal factorField;

        /// <summary>
        /// usedPoints and totalpoints are decimals, while points further down is a string, so only
        /// the first two are checked as numbers on read.
        /// </summary>
        private decimal usedPointsField;

        private string couponIdField;

        /// <summary>
        /// usedCoupons is kept as one raw string; nothing here splits it into separate coupon ids.
        /// </summary>
        private string usedCouponsField;

        private decimal limitAmountField;

        private decimal qtyField;

        /// <summary>
        /// infoPos, giftid, giftType, generalid and generaltype are free text that passes through
        /// unchanged.
        /// </summary>
        private string infoPosField;

        private string giftidField;

        private string giftTypeField;

        private decimal totalpointsField;

        private string percentageField;

        /// <summary>
        /// points here is text, while the apply item's points is a decimal; a non-numeric value
        /// fails only on the apply item.
        /// </summary>
        private string pointsField;

        private string generalidField;

        private string generaltypeField;

        /// <summary>
        /// Bound as a child element rather than an attribute because of XmlElement.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("comboParticipants")]
        public BeltaroPromoComboParticipantsResult ComboParticipants
        {
            get
            {
                return this.comboParticipantsField;
            }
            set
            {
                this.comboParticipantsField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("apply")]
        public BeltaroPromoApplyResult Apply
        {
            get
            {
                return this.applyField;
            }
            set
            {
                this.applyField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("notApply")]
        public BeltaroPromoNotApplyResult NotApply
        {
            get
            {
                return this.notApplyField;
            }
            set
            {
                this.notApplyField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("redeemOptions")]
        public BeltaroPromoRedeemOptionsResult RedeemOptions
        {
            get
            {
                return this.redeemOptionsField;
            }
            set
            {
                this.redeemOptionsField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("order")]
        public int Order
        {
            get
            {
                return this.orderField;
            }
            set
            {
                this.orderField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("benefitType")]
        public string BenefitType
        {
            get
            {
                return this.benefitTypeField;
            }
            set
            {
                this.benefitTypeField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("displayMessage")]
        public string DisplayMessage
        {
            get
            {
                return this.displayMessageField;
            }
            set
            {
                this.displayMessageField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("printerMessage")]
        public string PrinterMessage
        {
            get
            {
                return this.printerMessageField;
            }
            set
            {
                this.printerMessageField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("applicationMethod")]
        public string ApplicationMethod
        {
            get
            {
                return this.applicationMethodField;
            }
            set
            {
                this.applicationMethodField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("baseAmount")]
        public decimal BaseAmount
        {
            get
            {
                return this.baseAmountField;
            }
            set
            {
                this.baseAmountField = value;
            }
        }

        /// <summary>
        /// The XML name keeps the uppercase TLOG spelling; lowering it here would stop the
        /// attribute from binding.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("TLOGMessage")]
        public string TLOGMessage
        {
            get
            {
                return this.tLOGMessageField;
            }
            set
            {
                this.tLOGMessageField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("account")]
        public string Account
        {
            get
            {
                return this.accountField;
            }
            set
            {
                this.accountField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("nro")]
        public string Nro
        {
            get
            {
                return this.nroField;
            }
            set
            {
                this.nroField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("name")]
        public string Name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("unit")]
        public string Unit
        {
            get
            {
                return this.unitField;
            }
            set
            {
                this.unitField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("discountAmount")]
        public decimal DiscountAmount
        {
            get
            {
                return this.discountAmountField;
            }
            set
            {
                this.discountAmountField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("prorationMethod")]
        public string ProrationMethod
        {
            get
            {
                return this.prorationMethodField;
            }
            set
            {
                this.prorationMethodField = value;
            }
        }

        /// <summary>
        /// Declared as double, so a value that crosses this property and then goes into decimal
        /// arithmetic needs an explicit conversion.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("discountPercentage")]
        public double DiscountPercentage
        {
            get
            {
                return this.discountPercentageField;
            }
            set
            {
                this.discountPercentageField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("newPrice")]
        public decimal NewPrice
        {
            get
            {
                return this.newPriceField;
            }
            set
            {
                this.newPriceField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("tender")]
        public string Tender
        {
            get
            {
                return this.tenderField;
            }
            set
            {
                this.tenderField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("limit")]
        public decimal Limit
        {
            get
            {
                return this.limitField;
            }
            set
            {
                this.limitField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("planId")]
        public string PlanId
        {
            get
            {
                return this.planIdField;
            }
            set
            {
                this.planIdField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("type")]
        public string Type
        {
            get
            {
                return this.typeField;
            }
            set
            {
                this.typeField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("bank")]
        public string Bank
        {
            get
            {
                return this.bankField;
            }
            set
            {
                this.bankField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("percent")]
        public decimal Percent
        {
            get
            {
                return this.percentField;
            }
            set
            {
                this.percentField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("percenttype")]
        public string Percenttype
        {
            get
            {
                return this.percenttypeField;
            }
            set
            {
                this.percenttypeField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("tenderseq")]
        public int Tenderseq
        {
            get
            {
                return this.tenderseqField;
            }
            set
            {
                this.tenderseqField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("amount")]
        public decimal Amount
        {
            get
            {
                return this.amountField;
            }
            set
            {
                this.amountField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("itemamount")]
        public decimal Itemamount
        {
            get
            {
                return this.itemamountField;
            }
            set
            {
                this.itemamountField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("paymentAmount")]
        public decimal PaymentAmount
        {
            get
            {
                return this.paymentAmountField;
            }
            set
            {
                this.paymentAmountField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("installments")]
        public decimal Installments
        {
            get
            {
                return this.installmentsField;
            }
            set
            {
                this.installmentsField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("benefitedamount")]
        public decimal Benefitedamount
        {
            get
            {
                return this.benefitedamountField;
            }
            set
            {
                this.benefitedamountField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("factor")]
        public decimal Factor
        {
            get
            {
                return this.factorField;
            }
            set
            {
                this.factorField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("usedPoints")]
        public decimal UsedPoints
        {
            get
            {
                return this.usedPointsField;
            }
            set
            {
                this.usedPointsField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("couponId")]
        public string CouponId
        {
            get
            {
                return this.couponIdField;
            }
            set
            {
                this.couponIdField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("usedCoupons")]
        public string UsedCoupons
        {
            get
            {
                return this.usedCouponsField;
            }
            set
            {
                this.usedCouponsField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("limitAmount")]
        public decimal LimitAmount
        {
            get
            {
                return this.limitAmountField;
            }
            set
            {
                this.limitAmountField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("qty")]
        public decimal Qty
        {
            get
            {
                return this.qtyField;
            }
            set
            {
                this.qtyField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("infoPos")]
        public string InfoPos
        {
            get
            {
                return this.infoPosField;
            }
            set
            {
                this.infoPosField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("giftid")]
        public string Giftid
        {
            get
            {
                return this.giftidField;
            }
            set
            {
                this.giftidField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("giftType")]
        public string GiftType
        {
            get
            {
                return this.giftTypeField;
            }
            set
            {
                this.giftTypeField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("totalpoints")]
        public decimal Totalpoints
        {
            get
            {
                return this.totalpointsField;
            }
            set
            {
                this.totalpointsField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("percentage")]
        public string Percentage
        {
            get
            {
                return this.percentageField;
            }
            set
            {
                this.percentageField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("points")]
        public string Points
        {
            get
            {
                return this.pointsField;
            }
            set
            {
                this.pointsField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("generalid")]
        public string Generalid
        {
            get
            {
                return this.generalidField;
            }
            set
            {
                this.generalidField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("generaltype")]
        public string Generaltype
        {
            get
            {
                return this.generaltypeField;
            }
            set
            {
                this.generaltypeField = value;
            }
        }
    }

    /// <summary>
    /// Wrapper for the comboParticipants element. XmlElement on a List binds each item child
    /// straight to a list entry, with no extra container element in between, and the entries keep
    /// document order.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [Serializable()]
    [DesignerCategory("code")]
    public class BeltaroPromoComboParticipantsResult
    {

        private System.Collections.Generic.List<BeltaroPromoComboParticipantsItemResult> itemField;

        [System.Xml.Serialization.XmlElementAttribute("item")]
        public System.Collections.Generic.List<BeltaroPromoComboParticipantsItemResult> Item
        {
            get
            {
                return this.itemField;
            }
            set
            {
                this.itemField = value;
            }
        }
    }

    /// <summary>
    /// One item of a combo. Its price attribute is spelled xPrice with a capital P, unlike xprice
    /// on the other item classes, so XML that uses the lowercase spelling leaves XPrice at 0.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [Serializable()]
    [DesignerCategory("code")]
    public class BeltaroPromoComboParticipantsItemResult
    {

        private int seqField;

        private int codeField;

        private decimal qtyField;

        private decimal magnitudeField;

        private decimal xPriceField;

        /// <summary>
        /// unitPrice exists only on combo items; apply and notApply items carry xprice alone.
        /// </summary>
        private decimal unitPriceField;

        [System.Xml.Serialization.XmlAttributeAttribute("seq")]
        public int Seq
        {
            get
            {
                return this.seqField;
            }
            set
            {
                this.seqField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("code")]
        public int Code
        {
            get
            {
                return this.codeField;
            }
            set
            {
                this.codeField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("qty")]
        public decimal Qty
        {
            get
            {
                return this.qtyField;
            }
            set
            {
                this.qtyField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("magnitude")]
        public decimal Magnitude
        {
            get
            {
                return this.magnitudeField;
            }
            set
            {
                this.magnitudeField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("xPrice")]
        public decimal XPrice
        {
            get
            {
                return this.xPriceField;
            }
            set
            {
                this.xPriceField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("unitPrice")]
        public decimal UnitPrice
        {
            get
            {
                return this.unitPriceField;
            }
            set
            {
                this.unitPriceField = value;
            }
        }
    }

    /// <summary>
    /// Wrapper for the apply element, built the same way as the combo wrapper.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [Serializable()]
    [DesignerCategory("code")]
    public class BeltaroPromoApplyResult
    {

        private System.Collections.Generic.List<BeltaroPromoApplyItemResult> itemField;

        [System.Xml.Serialization.XmlElementAttribute("item")]
        public System.Collections.Generic.List<BeltaroPromoApplyItemResult> Item
        {
            get
            {
                return this.itemField;
            }
            set
            {
                this.itemField = value;
            }
        }
    }

    /// <summary>
    /// An item the benefit applies to. It carries value and valueWithTaxes as two separate
    /// decimals, and nothing here computes one from the other.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [Serializable()]
    [DesignerCategory("code")]
    public class BeltaroPromoApplyItemResult
    {

        private int seqField;

        private decimal valueField;

        private decimal valueWithTaxesField;

        private decimal qtyField;

        private decimal magnitudeField;

        /// <summary>
        /// points is a decimal on this class, so "10.5" reads fine and "ten" fails the read.
        /// </summary>
        private decimal pointsField;

        private decimal xpriceField;

        [System.Xml.Serialization.XmlAttributeAttribute("seq")]
        public int Seq
        {
            get
            {
                return this.seqField;
            }
            set
            {
                this.seqField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("value")]
        public decimal Value
        {
            get
            {
                return this.valueField;
            }
            set
            {
                this.valueField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("valueWithTaxes")]
        public decimal ValueWithTaxes
        {
            get
            {
                return this.valueWithTaxesField;
            }
            set
            {
                this.valueWithTaxesField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("qty")]
        public decimal Qty
        {
            get
            {
                return this.qtyField;
            }
            set
            {
                this.qtyField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("magnitude")]
        public decimal Magnitude
        {
            get
            {
                return this.magnitudeField;
            }
            set
            {
                this.magnitudeField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("points")]
        public decimal Points
        {
            get
            {
                return this.pointsField;
            }
            set
            {
                this.pointsField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("xprice")]
        public decimal Xprice
        {
            get
            {
                return this.xpriceField;
            }
            set
            {
                this.xpriceField = value;
            }
        }
    }

    /// <summary>
    /// Wrapper for the notApply element, built the same way as the apply wrapper.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [Serializable()]
    [DesignerCategory("code")]
    public class BeltaroPromoNotApplyResult
    {

        private System.Collections.Generic.List<BeltaroPromoNotApplyItemResult> itemField;

        [System.Xml.Serialization.XmlElementAttribute("item")]
        public System.Collections.Generic.List<BeltaroPromoNotApplyItemResult> Item
        {
            get
            {
                return this.itemField;
            }
            set
            {
                this.itemField = value;
            }
        }
    }

    /// <summary>
    /// An item the benefit does not apply to. It mirrors the apply item but has no valueWithTaxes
    /// or points.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [Serializable()]
    [DesignerCategory("code")]
    public class BeltaroPromoNotApplyItemResult
    {

        private int seqField;

        private decimal valueField;

        private decimal qtyField;

        private decimal magnitudeField;

        private decimal xpriceField;

        [System.Xml.Serialization.XmlAttributeAttribute("seq")]
        public int Seq
        {
            get
            {
                return this.seqField;
            }
            set
            {
                this.seqField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("value")]
        public decimal Value
        {
            get
            {
                return this.valueField;
            }
            set
            {
                this.valueField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("qty")]
        public decimal Qty
        {
            get
            {
                return this.qtyField;
            }
            set
            {
                this.qtyField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("magnitude")]
        public decimal Magnitude
        {
            get
            {
                return this.magnitudeField;
            }
            set
            {
                this.magnitudeField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("xprice")]
        public decimal Xprice
        {
            get
            {
                return this.xpriceField;
            }
            set
            {
                this.xpriceField = value;
            }
        }
    }

    /// <summary>
    /// Wrapper for the redeemOptions element; the repeated children are named option, not item.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [Serializable()]
    [DesignerCategory("code")]
    public class BeltaroPromoRedeemOptionsResult
    {

        private System.Collections.Generic.List<BeltaroPromoRedeemOptionsOptionResult> optionField;

        [System.Xml.Serialization.XmlElementAttribute("option")]
        public System.Collections.Generic.List<BeltaroPromoRedeemOptionsOptionResult> Option
        {
            get
            {
                return this.optionField;
            }
            set
            {
                this.optionField = value;
            }
        }
    }

    /// <summary>
    /// One redemption option. Its private fields are declared after the properties, which C#
    /// allows; XmlSerializer reads only the public properties, so the position of the fields
    /// changes nothing.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [Serializable()]
    [DesignerCategory("code")]
    public class BeltaroPromoRedeemOptionsOptionResult
    {
        [System.Xml.Serialization.XmlAttributeAttribute("id")]
        public string Id
        {
            get
            {
                return this.idField;
            }
            set
            {
                this.idField = value;
            }
        }

        /// <summary>
        /// requiredPoints and cardPoints are decimals, so both must parse as invariant decimals;
        /// nothing here compares the two.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("requiredPoints")]
        public decimal RequiredPoints
        {
            get
            {
                return this.requiredPointsField;
            }
            set
            {
                this.requiredPointsField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("cardType")]
        public string CardType
        {
            get
            {
                return this.cardTypeField;
            }
            set
            {
                this.cardTypeField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("cardPoints")]
        public decimal CardPoints
        {
            get
            {
                return this.cardPointsField;
            }
            set
            {
                this.cardPointsField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("benefitType")]
        public string BenefitType
        {
            get
            {
                return this.benefitTypeField;
            }
            set
            {
                this.benefitTypeField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("unit")]
        public string Unit
        {
            get
            {
                return this.unitField;
            }
            set
            {
                this.unitField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("value")]
        public decimal Value
        {
            get
            {
                return this.valueField;
            }
            set
            {
                this.valueField = value;
            }
        }

        private string idField;

        private decimal requiredPointsField;

        private string cardTypeField;

        private decimal cardPointsField;

        private string benefitTypeField;

        private string unitField;

        private decimal valueField;
    }

    /// <summary>
    /// Wrapper for suggested promos; each promo child element becomes one list entry, in document
    /// order.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [Serializable()]
    [DesignerCategory("code")]
    public class BeltaroPromoSuggestionsResult
    {

        private System.Collections.Generic.List<BeltaroPromoSuggestionsPromoResult> promoField;

        [System.Xml.Serialization.XmlElementAttribute("promo")]
        public System.Collections.Generic.List<BeltaroPromoSuggestionsPromoResult> Promo
        {
            get
            {
                return this.promoField;
            }
            set
            {
                this.promoField = value;
            }
        }
    }

    /// <summary>
    /// A suggested promo. Its seq references use hyphenated XML names such as item-seq, which a C#
    /// identifier cannot hold, hence the explicit names. All are strings, so any text, including an
    /// empty value, passes through unparsed.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [Serializable()]
    [DesignerCategory("code")]
    public class BeltaroPromoSuggestionsPromoResult
    {

        private string idField;

        private string descriptorField;

        private string itemseqField;

        private string paymentseqField;

        private string customerseqField;

        private string eventseqField;

        private string couponseqField;

        private string loyaltycardseqField;

        [System.Xml.Serialization.XmlAttributeAttribute("id")]
        public string Id
        {
            get
            {
                return this.idField;
            }
            set
            {
                this.idField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("descriptor")]
        public string Descriptor
        {
            get
            {
                return this.descriptorField;
            }
            set
            {
                this.descriptorField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("item-seq")]
        public string Itemseq
        {
            get
            {
                return this.itemseqField;
            }
            set
            {
                this.itemseqField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("payment-seq")]
        public string Paymentseq
        {
            get
            {
                return this.paymentseqField;
            }
            set
            {
                this.paymentseqField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("customer-seq")]
        public string Customerseq
        {
            get
            {
                return this.customerseqField;
            }
            set
            {
                this.customerseqField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("event-seq")]
        public string Eventseq
        {
            get
            {
                return this.eventseqField;
            }
            set
            {
                this.eventseqField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("coupon-seq")]
        public string Couponseq
        {
            get
            {
                return this.couponseqField;
            }
            set
            {
                this.couponseqField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("loyaltycard-seq")]
        public string Loyaltycardseq
        {
            get
            {
                return this.loyaltycardseqField;
            }
            set
            {
                this.loyaltycardseqField = value;
            }
        }
    }

    /// <summary>
    /// A plain holder with no XML mapping and no Serializable mark. Percentual, Valor and
    /// DescontoBeltaroPromo are doubles and carry binary rounding: 0.1 + 0.2 does not equal 0.3
    /// exactly, unlike the decimals above.
    /// </summary>
    public class BeltaroPromoMotorPagamentoResult
    {
        public InformacoesPagamentoModel Valores { get; set; }
        public double Percentual { get; set; }
        public double Valor { get; set; }
        public double DescontoBeltaroPromo { get; set; }
    }

    /// <summary>
    /// Pairs the message result with a log result. The sequence numbers are nullable, so "no
    /// sequence" stays distinct from a real sequence of 0.
    /// </summary>
    public class BeltaroPromoMotorResult
    {
        public BeltaroPromoMessageResult PromoMessageResult { get; set; }
        public SisLogGravarLogResult Log { get; set; }
        public int? SequenciaPeca { get; set; }
        public int? SequenciaServico { get; set; }
    }

    /// <summary>
    /// Initialization output: a coupon string, a loyalty-card flag, a card value as a double and
    /// the card object. Nothing ties UtilizaCartaoFidelidade to whether CartaoFidelidade is set.
    /// </summary>
    public class BeltaroPromoMotorInicializaResult
    {
        public string Cupom { get; set; }
        public bool UtilizaCartaoFidelidade   { get; set; }
        public double ValCartao { get; set; }
        public BeltaroPromoLoyaltycard CartaoFidelidade { get; set; }
    }
}
