/*
 * Describes one payment entry for System.Xml.Serialization, with each value an XML attribute.
 * XmlSerializer calls the ShouldSerialize method that matches each property and omits the
 * attribute when it returns false. That covers strings when null or empty, the decimals Amount,
 * ItemAmount and Installments at 0 or below, and Balance when false. Seq has no such method and is
 * always written. On reading back, omitted values come back as their defaults: null, 0 or false.
 */
namespace MelveLin.DTO.Requests.BeltaroPromo.Motor
{
    using System.Xml.Serialization;


    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class BeltaroPromoMessagePaymentAdd
    {
        private int SeqField;

        private string TypeField;

        private string IdField;

        private string PlanField;

        private decimal AmountField;

        private string BankField;

        private decimal ItemAmountField;

        /// <summary>
        /// Backing field for Balance; its default of false means a new instance writes no balance
        /// attribute.
        /// </summary>
        private bool BalanceField;

        private string PointsTypeField;

        private decimal InstallmentsField;

        private string PrefixField;

        private string PocketField;

        private string PrefixGroupField;

        private string PayCreditCampaignField;

        /// <summary>
        /// These methods are found by name only, so a property renamed without its method loses its
        /// omission rule.
        /// </summary>
        public bool ShouldSerializeType()
        {
            return !string.IsNullOrEmpty(this.Type);
        }

        public bool ShouldSerializeId()
        {
            return !string.IsNullOrEmpty(this.Id);
        }

        public bool ShouldSerializePlan()
        {
            return !string.IsNullOrEmpty(this.Plan);
        }

        /// <summary>
        /// An Amount of 0 is omitted rather than written as 0, so a receiver cannot tell a zero
        /// payment from a missing amount.
        /// </summary>
        public bool ShouldSerializeAmount()
        {
            return this.Amount > 0M;
        }

        public bool ShouldSerializeBank()
        {
            return !string.IsNullOrEmpty(this.Bank);
        }

        /// <summary>
        /// ItemAmount is judged apart from Amount, so either one may be present without the other.
        /// </summary>
        public bool ShouldSerializeItemAmount()
        {
            return this.ItemAmount > 0M;
        }

        /// <summary>
        /// Balance is written only as true. False and unset look the same in the XML, which reads
        /// back correctly because a missing attribute gives false.
        /// </summary>
        public bool ShouldSerializeBalance()
        {
            return this.Balance;
        }

        public bool ShouldSerializePointsType()
        {
            return !string.IsNullOrEmpty(this.PointsType);
        }

        /// <summary>
        /// Installments is a decimal and is omitted at 0 or below, so a count of 0 never appears.
        /// </summary>
        public bool ShouldSerializeInstallments()
        {
            return this.Installments > 0M;
        }

        public bool ShouldSerializePrefix()
        {
            return !string.IsNullOrEmpty(this.Prefix);
        }

        public bool ShouldSerializePocket()
        {
            return !string.IsNullOrEmpty(this.Pocket);
        }

        public bool ShouldSerializePrefixGroup()
        {
            return !string.IsNullOrEmpty(this.PrefixGroup);
        }

        public bool ShouldSerializePayCreditCampaign()
        {
            return !string.IsNullOrEmpty(this.PayCreditCampaign);
        }

        /// <summary>
        /// Always present, as 0 when never set.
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

        [System.Xml.Serialization.XmlAttributeAttribute("plan")]
        public string Plan
        {
            get
            {
                return this.PlanField;
            }
            set
            {
                this.PlanField = value;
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

        [System.Xml.Serialization.XmlAttributeAttribute("bank")]
        public string Bank
        {
            get
            {
                return this.BankField;
            }
            set
            {
                this.BankField = value;
            }
        }

        /// <summary>
        /// The XML attribute is "itemamount", all lowercase, unlike camelCase names such as
        /// pointsType, so readers must match that exact case.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("itemamount")]
        public decimal ItemAmount
        {
            get
            {
                return this.ItemAmountField;
            }
            set
            {
                this.ItemAmountField = value;
            }
        }

        /// <summary>
        /// As a bool, Balance is written as true, and XmlSerializer reads true, false, 1 or 0 back.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("balance")]
        public bool Balance
        {
            get
            {
                return this.BalanceField;
            }
            set
            {
                this.BalanceField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("pointsType")]
        public string PointsType
        {
            get
            {
                return this.PointsTypeField;
            }
            set
            {
                this.PointsTypeField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("installments")]
        public decimal Installments
        {
            get
            {
                return this.InstallmentsField;
            }
            set
            {
                this.InstallmentsField = value;
            }
        }

        /// <summary>
        /// Prefix, Pocket and PrefixGroup are independent strings; each is omitted on its own when
        /// empty, so any combination can appear.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("prefix")]
        public string Prefix
        {
            get
            {
                return this.PrefixField;
            }
            set
            {
                this.PrefixField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("pocket")]
        public string Pocket
        {
            get
            {
                return this.PocketField;
            }
            set
            {
                this.PocketField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("prefixGroup")]
        public string PrefixGroup
        {
            get
            {
                return this.PrefixGroupField;
            }
            set
            {
                this.PrefixGroupField = value;
            }
        }

        /// <summary>
        /// PayCreditCampaign follows the same rule and is written only when non-empty.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("payCreditCampaign")]
        public string PayCreditCampaign
        {
            get
            {
                return this.PayCreditCampaignField;
            }
            set
            {
                this.PayCreditCampaignField = value;
            }
        }
    }
}
