/*
 * Maps the XML reply whose root element is message, in no XML namespace, onto a tree of plain
 * classes for XmlSerializer. The root carries identifying attributes such as company, store,
 * terminal, transaction and message id. It holds promo lists, optional groups of promos,
 * suggestions and a loyalty block with cards, coupons, customers and errors. Each XmlElement
 * property matches a child element and each XmlAttribute property matches an attribute, by exact
 * case-sensitive name, and unknown names are skipped rather than rejected. No class holds logic or
 * shared state; every property only reads or writes its backing field, so all checking of values
 * is left to callers.
 */
using System;
using System.Collections.Generic;

namespace MelveLin.DTO.Results.BeltaroPromo.Motor
{
    /// <summary>
    /// Mensagem de resposta da Promoção Beltaro Promo
    /// </summary>
    [Serializable()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false, ElementName = "message")]
    public class BeltaroPromoMessageResult
    {

        /// <summary>
        /// Each optional element becomes one BeltaroPromoOptionalResult, and each of those holds
        /// its own promo list. Promotions can therefore arrive at two depths: directly under
        /// message through Promo, and grouped inside optional elements. Code that counts or applies
        /// every promotion has to read both.
        /// </summary>
        private System.Collections.Generic.List<BeltaroPromoOptionalResult> OptionalField;

        /// <summary>
        /// A single suggestions element whose shape is defined by BeltaroPromoSuggestionsResult. If
        /// the reply has no suggestions element, the field keeps its default null.
        /// </summary>
        private BeltaroPromoSuggestionsResult SuggestionsField;

        /// <summary>
        /// Promotions listed directly under message, each a promo element with the same
        /// BeltaroPromoPromoResult shape used inside optional groups.
        /// </summary>
        private System.Collections.Generic.List<BeltaroPromoPromoResult> PromoField;

        /// <summary>
        /// The loyalty block gathers cards, coupons, customers, errors and a redeem table. A null
        /// value means the reply had no loyalty element, so callers must check for it before
        /// reading any of its parts.
        /// </summary>
        private BeltaroPromoLoyaltyResult LoyaltyField;

        /// <summary>
        /// Ack is a value type, so a reply without the ack attribute leaves it at 0, the same value
        /// an explicit ack="0" gives; the two cases cannot be told apart here. A value that is not
        /// an integer, such as ack="yes", makes deserialization throw instead.
        /// </summary>
        private int AckField;

        /// <summary>
        /// The string attributes from here down to TransactionField are kept exactly as sent. A
        /// missing attribute leaves null, while an empty attribute gives an empty string, and no
        /// trimming or format check is done.
        /// </summary>
        private string CompanyIdField;

        private string EngineField;

        private string MapversionField;

        /// <summary>
        /// MessageId is kept as a string, so any format the sender uses, numeric or not, passes
        /// through unchanged.
        /// </summary>
        private string MessageIdField;

        private string StoreField;

        private string TerminalField;

        private string TransactionField;

        /// <summary>
        /// XmlElement on a list means there is no wrapper element. Every optional child of message
        /// is added to this list in document order, and on output each item is written back as its
        /// own optional element.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("optional")]
        public System.Collections.Generic.List<BeltaroPromoOptionalResult> Optional
        {
            get
            {
                return this.OptionalField;
            }
            set
            {
                this.OptionalField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("suggestions")]
        public BeltaroPromoSuggestionsResult Suggestions
        {
            get
            {
                return this.SuggestionsField;
            }
            set
            {
                this.SuggestionsField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("promo")]
        public System.Collections.Generic.List<BeltaroPromoPromoResult> Promo
        {
            get
            {
                return this.PromoField;
            }
            set
            {
                this.PromoField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("loyalty")]
        public BeltaroPromoLoyaltyResult Loyalty
        {
            get
            {
                return this.LoyaltyField;
            }
            set
            {
                this.LoyaltyField = value;
            }
        }

        /// <summary>
        /// On serialization this int is always written, for example ack="0" for a new object,
        /// because the type has no member to mark it as absent. The string attributes below are
        /// left out of the output while they are null.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("ack")]
        public int Ack
        {
            get
            {
                return this.AckField;
            }
            set
            {
                this.AckField = value;
            }
        }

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

        [System.Xml.Serialization.XmlAttributeAttribute("engine")]
        public string Engine
        {
            get
            {
                return this.EngineField;
            }
            set
            {
                this.EngineField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("mapversion")]
        public string Mapversion
        {
            get
            {
                return this.MapversionField;
            }
            set
            {
                this.MapversionField = value;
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

        [System.Xml.Serialization.XmlAttributeAttribute("transaction")]
        public string Transaction
        {
            get
            {
                return this.TransactionField;
            }
            set
            {
                this.TransactionField = value;
            }
        }
    }

    /// <summary>
    /// Wraps one optional element and is mapped here through the Optional list. Like every class in
    /// this file, it relies on the implicit public parameterless constructor, which XmlSerializer
    /// needs, so adding a constructor with parameters also requires declaring a parameterless one.
    /// </summary>
    [Serializable()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class BeltaroPromoOptionalResult
    {

        /// <summary>
        /// Several promo elements may sit inside one optional element. They are gathered here in
        /// document order and share the shape of the top-level promo list.
        /// </summary>
        private System.Collections.Generic.List<BeltaroPromoPromoResult> PromoField;

        [System.Xml.Serialization.XmlElementAttribute("promo")]
        public System.Collections.Generic.List<BeltaroPromoPromoResult> Promo
        {
            get
            {
                return this.PromoField;
            }
            set
            {
                this.PromoField = value;
            }
        }
    }

    /// <summary>
    /// Describes one promo element, whether it sits directly under message or inside an optional
    /// group, so a change here alters both places.
    /// </summary>
    [Serializable()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class BeltaroPromoPromoResult
    {
        /// <summary>
        /// Only one conditionParticipants element is mapped per promotion; repeated elements would
        /// need a list type, as Benefit uses.
        /// </summary>
        private BeltaroPromoConditionParticipantsResult conditionParticipantsField;

        /// <summary>
        /// Every benefit child of the promo element is collected here in document order, with no
        /// wrapper element, and the BeltaroPromoBenefitResult type defines each entry.
        /// </summary>
        private System.Collections.Generic.List<BeltaroPromoBenefitResult> benefitField;

        /// <summary>
        /// Id and Nro are strings, so a value such as nro="007" keeps its leading zeros and is
        /// written back unchanged. The long identifier on customers differs: it would turn "007"
        /// into 7.
        /// </summary>
        private string idField;

        private string nroField;

        [System.Xml.Serialization.XmlElementAttribute("conditionParticipants")]
        public BeltaroPromoConditionParticipantsResult ConditionParticipants
        {
            get
            {
                return this.conditionParticipantsField;
            }
            set
            {
                this.conditionParticipantsField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("benefit")]
        public System.Collections.Generic.List<BeltaroPromoBenefitResult> Benefit
        {
            get
            {
                return this.benefitField;
            }
            set
            {
                this.benefitField = value;
            }
        }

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
    }

    /// <summary>
    /// Groups the loyalty data: each member maps to a child element of loyalty, and any child that
    /// is absent leaves its member null.
    /// </summary>
    [Serializable()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class BeltaroPromoLoyaltyResult
    {

        /// <summary>
        /// Wrapper for the loyaltycards element; the cards themselves are in its Loyaltycard list,
        /// so reading a card means going through Loyaltycards.Loyaltycard.
        /// </summary>
        private BeltaroPromoLoyaltycards loyaltycardsField;

        private BeltaroPromoLoyaltyCoupons couponsField;

        /// <summary>
        /// Errors reported inside the loyalty block are data in the reply, not exceptions.
        /// Deserialization still succeeds, and the caller must inspect Errors.Error to notice them.
        /// </summary>
        private BeltaroPromoErrorsResult errorsField;

        private BeltaroPromoLoyaltyCustomers customersField;

        /// <summary>
        /// Typed as object, so no class here describes the redeemTable element. Whatever the
        /// serializer produces for it must have its runtime type checked before use, and it cannot
        /// be read through typed properties.
        /// </summary>
        private object redeemTableField;

        [System.Xml.Serialization.XmlElementAttribute("loyaltycards")]
        public BeltaroPromoLoyaltycards Loyaltycards
        {
            get
            {
                return this.loyaltycardsField;
            }
            set
            {
                this.loyaltycardsField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("coupons")]
        public BeltaroPromoLoyaltyCoupons Coupons
        {
            get
            {
                return this.couponsField;
            }
            set
            {
                this.couponsField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("errors")]
        public BeltaroPromoErrorsResult Errors
        {
            get
            {
                return this.errorsField;
            }
            set
            {
                this.errorsField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("customers")]
        public BeltaroPromoLoyaltyCustomers Customers
        {
            get
            {
                return this.customersField;
            }
            set
            {
                this.customersField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("redeemTable")]
        public object RedeemTable
        {
            get
            {
                return this.redeemTableField;
            }
            set
            {
                this.redeemTableField = value;
            }
        }
    }

    /// <summary>
    /// Wrapper for the customers element; the individual customers are in the Customer list.
    /// </summary>
    [Serializable()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class BeltaroPromoLoyaltyCustomers
    {

        /// <summary>
        /// Filled from repeated customer elements in document order. Two customers with the same
        /// identifier are both kept, because nothing here checks for duplicates.
        /// </summary>
        private System.Collections.Generic.List<BeltaroPromoLoyaltyCustomersCustomer> customerField;

        [System.Xml.Serialization.XmlElementAttribute("customer")]
        public System.Collections.Generic.List<BeltaroPromoLoyaltyCustomersCustomer> Customer
        {
            get
            {
                return this.customerField;
            }
            set
            {
                this.customerField = value;
            }
        }
    }

    [Serializable()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class BeltaroPromoLoyaltyCustomersCustomer
    {

        /// <summary>
        /// Each loyaltycard child of this customer is added here in document order, without a
        /// wrapper element.
        /// </summary>
        private System.Collections.Generic.List<BeltaroPromoLoyaltyCustomersCustomerLoyaltycard> loyaltycardField;

        private string codeField;

        private string emailField;

        /// <summary>
        /// Identifier is parsed as a 64-bit integer: identifier="00123" is read as 123 and written
        /// back as "123", and a missing attribute gives 0. A value above 9223372036854775807 or
        /// with letters, such as "12a", makes deserialization throw.
        /// </summary>
        private long identifierField;

        private string lastNameField;

        private string limitedBenefitsField;

        private string nameField;

        private string segmentField;

        /// <summary>
        /// Seq defaults to 0 when the attribute is absent, so a customer with no seq and one with
        /// seq="0" look the same.
        /// </summary>
        private int seqField;

        private string typeField;

        [System.Xml.Serialization.XmlElementAttribute("loyaltycard")]
        public System.Collections.Generic.List<BeltaroPromoLoyaltyCustomersCustomerLoyaltycard> Loyaltycard
        {
            get
            {
                return this.loyaltycardField;
            }
            set
            {
                this.loyaltycardField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("code")]
        public string Code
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

        [System.Xml.Serialization.XmlAttributeAttribute("email")]
        public string Email
        {
            get
            {
                return this.emailField;
            }
            set
            {
                this.emailField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("identifier")]
        public long Identifier
        {
            get
            {
                return this.identifierField;
            }
            set
            {
                this.identifierField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("lastName")]
        public string LastName
        {
            get
            {
                return this.lastNameField;
            }
            set
            {
                this.lastNameField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("limitedBenefits")]
        public string LimitedBenefits
        {
            get
            {
                return this.limitedBenefitsField;
            }
            set
            {
                this.limitedBenefitsField = value;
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

        [System.Xml.Serialization.XmlAttributeAttribute("segment")]
        public string Segment
        {
            get
            {
                return this.segmentField;
            }
            set
            {
                this.segmentField = value;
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
    /// A card listed under a customer. It differs from BeltaroPromoLoyaltycard, which has status
    /// here but no seq or cardType.
    /// </summary>
    [Serializable()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class BeltaroPromoLoyaltyCustomersCustomerLoyaltycard
    {

        private int ackField;

        /// <summary>
        /// Amount is decimal and parsed with invariant formatting, so amount="12.50" becomes 12.50
        /// and is written back as "12.50", while amount="12,50" makes deserialization throw. A
        /// missing amount reads as 0.
        /// </summary>
        private decimal amountField;

        private string idField;

        /// <summary>
        /// Status is a plain string; no fixed set of values is enforced here.
        /// </summary>
        private string statusField;

        private string typeField;

        [System.Xml.Serialization.XmlAttributeAttribute("ack")]
        public int Ack
        {
            get
            {
                return this.ackField;
            }
            set
            {
                this.ackField = value;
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

        [System.Xml.Serialization.XmlAttributeAttribute("status")]
        public string Status
        {
            get
            {
                return this.statusField;
            }
            set
            {
                this.statusField = value;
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
    /// Wrapper for the loyaltycards element directly under loyalty; it only holds the list of
    /// cards.
    /// </summary>
    [Serializable()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class BeltaroPromoLoyaltycards
    {
        private System.Collections.Generic.List<BeltaroPromoLoyaltycard> loyaltycardField;

        [System.Xml.Serialization.XmlElementAttribute("loyaltycard")]
        public System.Collections.Generic.List<BeltaroPromoLoyaltycard> Loyaltycard
        {
            get
            {
                return this.loyaltycardField;
            }
            set
            {
                this.loyaltycardField = value;
            }
        }
    }

    /// <summary>
    /// One loyaltycard under loyaltycards. Its numeric attributes ack, amount and seq read as 0
    /// when absent, and its string attributes read as null.
    /// </summary>
    [Serializable()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class BeltaroPromoLoyaltycard
    {

        /// <summary>
        /// Card ack and seq are ints that read as 0 when their attributes are absent.
        /// </summary>
        private int ackField;

        private decimal amountField;

        private string idField;

        private int seqField;

        private string typeField;

        /// <summary>
        /// cardType and type are read from two distinct attributes; nothing here relates or checks
        /// one against the other.
        /// </summary>
        private string cardTypeField;

        [System.Xml.Serialization.XmlAttributeAttribute("ack")]
        public int Ack
        {
            get
            {
                return this.ackField;
            }
            set
            {
                this.ackField = value;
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
    }

    /// <summary>
    /// Wrapper for the coupons element inside loyalty; the coupons are in the Coupon list, one
    /// entry per coupon child.
    /// </summary>
    [Serializable()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class BeltaroPromoLoyaltyCoupons
    {

        /// <summary>
        /// Coupons are kept in document order, and repeated couponId values are not merged.
        /// </summary>
        private System.Collections.Generic.List<BeltaroPromoLoyaltyCoupon> couponField;

        [System.Xml.Serialization.XmlElementAttribute("coupon")]
        public System.Collections.Generic.List<BeltaroPromoLoyaltyCoupon> Coupon
        {
            get
            {
                return this.couponField;
            }
            set
            {
                this.couponField = value;
            }
        }
    }

    /// <summary>
    /// One coupon returned in the loyalty block. Its amount follows the same decimal rules as card
    /// amounts, and all attributes other than ack and amount are strings kept exactly as sent.
    /// </summary>
    [Serializable()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class BeltaroPromoLoyaltyCoupon
    {

        /// <summary>
        /// Coupon ack is read as an integer like the other ack attributes; a missing ack gives 0.
        /// </summary>
        private int ackField;

        /// <summary>
        /// Barcode, format and encoding are stored as received; nothing here renders or decodes the
        /// barcode, so interpreting them is left to the code that uses them.
        /// </summary>
        private string barcodeField;

        private string formatField;

        /// <summary>
        /// BenefitNro and PromotionNro are strings and are not checked against the nro attributes
        /// of the promo elements. Any linking between a coupon and a promotion happens outside
        /// these classes.
        /// </summary>
        private string benefitNroField;

        private string couponIdField;

        private string encodingField;

        private string promotionNameField;

        private string promotionNroField;

        private decimal amountField;

        [System.Xml.Serialization.XmlAttributeAttribute("ack")]
        public int Ack
        {
            get
            {
                return this.ackField;
            }
            set
            {
                this.ackField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("barcode")]
        public string Barcode
        {
            get
            {
                return this.barcodeField;
            }
            set
            {
                this.barcodeField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("format")]
        public string Format
        {
            get
            {
                return this.formatField;
            }
            set
            {
                this.formatField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("benefitNro")]
        public string BenefitNro
        {
            get
            {
                return this.benefitNroField;
            }
            set
            {
                this.benefitNroField = value;
            }
        }

        /// <summary>
        /// The property name starts with a lower-case letter, but the XML name comes from the
        /// attribute argument, so couponId in XML maps here. Renaming the property in C# would not
        /// change the XML, while changing the argument would.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("couponId")]
        public string couponId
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

        [System.Xml.Serialization.XmlAttributeAttribute("encoding")]
        public string Encoding
        {
            get
            {
                return this.encodingField;
            }
            set
            {
                this.encodingField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("promotionName")]
        public string PromotionName
        {
            get
            {
                return this.promotionNameField;
            }
            set
            {
                this.promotionNameField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("promotionNro")]
        public string PromotionNro
        {
            get
            {
                return this.promotionNroField;
            }
            set
            {
                this.promotionNroField = value;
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
    }

    /// <summary>
    /// Wrapper for the errors element; each error child becomes one BeltaroPromoErrorResult in the
    /// Error list.
    /// </summary>
    [Serializable()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class BeltaroPromoErrorsResult
    {

        /// <summary>
        /// Error entries are kept in document order, with no wrapper beyond the errors element
        /// itself.
        /// </summary>
        private System.Collections.Generic.List<BeltaroPromoErrorResult> errorField;

        [System.Xml.Serialization.XmlElementAttribute("error")]
        public System.Collections.Generic.List<BeltaroPromoErrorResult> Error
        {
            get
            {
                return this.errorField;
            }
            set
            {
                this.errorField = value;
            }
        }
    }

    /// <summary>
    /// One error entry. Its id, info, description and type are strings kept as sent, while ack,
    /// amount and seq are numbers that read as 0 when absent.
    /// </summary>
    [Serializable()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class BeltaroPromoErrorResult
    {

        private int ackField;

        private string idField;

        private string infoField;

        private string descriptionField;

        /// <summary>
        /// Amount uses decimal like the card and coupon amounts, so amount="3.5" reads as 3.5, and
        /// a comma decimal separator makes deserialization throw.
        /// </summary>
        private decimal amountField;

        private int seqField;

        private string typeField;

        [System.Xml.Serialization.XmlAttributeAttribute("ack")]
        public int Ack
        {
            get
            {
                return this.ackField;
            }
            set
            {
                this.ackField = value;
            }
        }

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

        [System.Xml.Serialization.XmlAttributeAttribute("info")]
        public string Info
        {
            get
            {
                return this.infoField;
            }
            set
            {
                this.infoField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("description")]
        public string Description
        {
            get
            {
                return this.descriptionField;
            }
            set
            {
                this.descriptionField = value;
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
    /// Groups the participants attached to one promotion. Item, customer and coupon each map to a
    /// single property rather than a list, and any that is absent stays null.
    /// </summary>
    [Serializable()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class BeltaroPromoConditionParticipantsResult
    {

        private BeltaroPromoConditionParticipantsItemResult itemField;

        private BeltaroPromoConditionParticipantsCustomerResult customerField;

        private BeltaroPromoConditionParticipantsCouponResult couponField;

        [System.Xml.Serialization.XmlElementAttribute("item")]
        public BeltaroPromoConditionParticipantsItemResult Item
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

        [System.Xml.Serialization.XmlElementAttribute("customer")]
        public BeltaroPromoConditionParticipantsCustomerResult Customer
        {
            get
            {
                return this.customerField;
            }
            set
            {
                this.customerField = value;
            }
        }

        /// <summary>
        /// The coupon participant here is a separate class from BeltaroPromoLoyaltyCoupon in the
        /// loyalty block, and this code does not link the two.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("coupon")]
        public BeltaroPromoConditionParticipantsCouponResult Coupon
        {
            get
            {
                return this.couponField;
            }
            set
            {
                this.couponField = value;
            }
        }
    }
}
