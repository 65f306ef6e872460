/*
 * Describes one benefit entry for System.Xml.Serialization, with every value written as an XML
 * attribute. XmlSerializer calls the ShouldSerialize method that matches each property name and
 * leaves that attribute out when the method returns false. Strings are written only when non-empty
 * and Amount only when positive. Seq has no such method and is always written.
 */
namespace MelveLin.DTO.Requests.BeltaroPromo.Motor
{
    using System.Xml.Serialization;


    /// <summary>
    /// AnonymousType = true maps the type to an inline schema type of its enclosing element rather
    /// than to a named one.
    /// </summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class BeltaroPromoMessageBenefitAdd
    {
        private int SeqField;

        private string IdField;

        private string TypeField;

        private decimal AmountField;

        private string BenefitTypeField;

        private string SeqItemField;

        /// <summary>
        /// These methods are found by name only, so renaming a property without renaming its
        /// ShouldSerialize method silently makes that attribute always written.
        /// </summary>
        public bool ShouldSerializeId()
        {
            return !string.IsNullOrEmpty(this.Id);
        }

        public bool ShouldSerializeType()
        {
            return !string.IsNullOrEmpty(this.Type);
        }

        public bool ShouldSerializeAmount()
        {
            // An Amount of 0 or below is omitted, and reading such XML back gives 0, so a negative
            // amount cannot round trip.
            return this.Amount > 0M;
        }

        public bool ShouldSerializeBenefitType()
        {
            return !string.IsNullOrEmpty(this.BenefitType);
        }

        public bool ShouldSerializeSeqItem()
        {
            return !string.IsNullOrEmpty(this.SeqItem);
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

        [System.Xml.Serialization.XmlAttributeAttribute("benefitType")]
        public string BenefitType
        {
            get
            {
                return this.BenefitTypeField;
            }
            set
            {
                this.BenefitTypeField = value;
            }
        }

        /// <summary>
        /// SeqItem is a string, unlike Seq, so it is omitted when empty, while Seq is written even
        /// as 0.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("seqItem")]
        public string SeqItem
        {
            get
            {
                return this.SeqItemField;
            }
            set
            {
                this.SeqItemField = value;
            }
        }
    }
}
