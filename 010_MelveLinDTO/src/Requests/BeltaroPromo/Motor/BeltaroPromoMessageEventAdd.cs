/*
 * Describes one event entry for System.Xml.Serialization as the XML attributes seq, type, id and
 * value. XmlSerializer uses the ShouldSerialize methods to drop Type, Id and Value when they are
 * null or empty. Seq has no such method and is always written.
 */
namespace MelveLin.DTO.Requests.BeltaroPromo.Motor
{
    using System.Xml.Serialization;


    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class BeltaroPromoMessageEventAdd
    {
        private int SeqField;

        private string TypeField;

        private string IdField;

        private string ValueField;

        /// <summary>
        /// These methods are matched to properties by name, so renaming a property alone makes an
        /// empty value appear as an empty attribute.
        /// </summary>
        public bool ShouldSerializeType()
        {
            return !string.IsNullOrEmpty(this.Type);
        }

        public bool ShouldSerializeId()
        {
            return !string.IsNullOrEmpty(this.Id);
        }

        public bool ShouldSerializeValue()
        {
            // Value is a string, so the caller must format any number or code before setting it.
            return !string.IsNullOrEmpty(this.Value);
        }

        /// <summary>
        /// Written even when 0, since no ShouldSerializeSeq exists.
        /// </summary>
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

        [System.Xml.Serialization.XmlAttributeAttribute("value")]
        public string Value
        {
            get
            {
                return this.ValueField;
            }
            set
            {
                this.ValueField = value;
            }
        }
    }
}
