/*
 * Describes one customer entry for System.Xml.Serialization, with every value an XML attribute. As
 * in the other Motor message types, ShouldSerialize methods keep empty strings and non-positive
 * numbers out of the output, and Seq is always written. The one piece of logic is the Name setter.
 * When no real last name is stored yet, it splits a full name into first and last name, so what
 * Name and LastName end up holding depends on the order in which they are set.
 */
namespace MelveLin.DTO.Requests.BeltaroPromo.Motor
{
    using System.Xml.Serialization;


    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class BeltaroPromoMessageCustomerAdd
    {
        private int SeqField;

        private string TypeField;

        private string IdField;

        private decimal RemainingAmountField;

        private long PointsField;

        private string EmailField;

        private string NameField;

        private string LastNameField;

        private string IdentifierField;

        private decimal CardNumberField;

        private string CreditCampaignCodeField;

        private string ProfileCodeField;

        private string LimitedBenefitsField;

        private string SegmentField;

        private decimal AmountField;

        private string RaffleDataField;

        /// <summary>
        /// XmlSerializer pairs these methods with properties by name; a false result drops the
        /// attribute, so a null or empty Type is never written as an empty attribute.
        /// </summary>
        public bool ShouldSerializeType()
        {
            return !string.IsNullOrEmpty(this.Type);
        }

        public bool ShouldSerializeId()
        {
            return !string.IsNullOrEmpty(this.Id);
        }

        /// <summary>
        /// A RemainingAmount of 0 is dropped too, so an exhausted balance shows up as an absent
        /// attribute rather than as zero.
        /// </summary>
        public bool ShouldSerializeRemainingAmount()
        {
            return this.RemainingAmount > 0M;
        }

        /// <summary>
        /// Points of 0 or below are left out, and the missing attribute reads back as 0.
        /// </summary>
        public bool ShouldSerializePoints()
        {
            return this.Points > 0L;
        }

        public bool ShouldSerializeEmail()
        {
            return !string.IsNullOrEmpty(this.Email);
        }

        public bool ShouldSerializeName()
        {
            return !string.IsNullOrEmpty(this.Name);
        }

        public bool ShouldSerializeLastName()
        {
            return !string.IsNullOrEmpty(this.LastName);
        }

        public bool ShouldSerializeIdentifier()
        {
            return !string.IsNullOrEmpty(this.Identifier);
        }

        /// <summary>
        /// CardNumber is a decimal and is omitted unless it is above 0, so a card number with
        /// leading zeros cannot pass through it unchanged.
        /// </summary>
        public bool ShouldSerializeCardNumber()
        {
            return this.CardNumber > 0M;
        }

        public bool ShouldSerializeCreditCampaignCode()
        {
            return !string.IsNullOrEmpty(this.CreditCampaignCode);
        }

        public bool ShouldSerializeProfileCode()
        {
            return !string.IsNullOrEmpty(this.ProfileCode);
        }

        public bool ShouldSerializeLimitedBenefits()
        {
            return !string.IsNullOrEmpty(this.LimitedBenefits);
        }

        public bool ShouldSerializeSegment()
        {
            return !string.IsNullOrEmpty(this.Segment);
        }

        public bool ShouldSerializeAmount()
        {
            return this.Amount > 0M;
        }

        public bool ShouldSerializeRaffleData()
        {
            return !string.IsNullOrEmpty(this.RaffleData);
        }

        /// <summary>
        /// There is no ShouldSerializeSeq, so seq is written for every instance, as 0 when never
        /// set.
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

        [System.Xml.Serialization.XmlAttributeAttribute("remainingAmount")]
        public decimal RemainingAmount
        {
            get
            {
                return this.RemainingAmountField;
            }
            set
            {
                this.RemainingAmountField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("points")]
        public long Points
        {
            get
            {
                return this.PointsField;
            }
            set
            {
                this.PointsField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("email")]
        public string Email
        {
            get
            {
                return this.EmailField;
            }
            set
            {
                this.EmailField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("name")]
        public string Name
        {
            get
            {
                return this.NameField;
            }
            set
            {
                // The full value is stored first, so null, empty and single-word names are kept
                // exactly as given.
                this.NameField = value;
                // A last name that is null, empty or the placeholder "." counts as missing. If
                // LastName already holds anything else, the full value stays in Name and nothing
                // is split.
                if (string.IsNullOrEmpty(this.LastNameField) || this.LastNameField == ".")
                {
                    // Only the space character separates words, and runs of spaces collapse; a
                    // tab-separated name counts as one word and is not split.
                    if (!string.IsNullOrEmpty(value) && value.Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries).Length > 1)
                    {
                        // For "First Middle Last", Name becomes "First" and LastName becomes
                        // "Middle Last": IndexOf finds "First" at 0, so the substring starts at 5
                        // and gives " Middle Last", which Trim cleans. Leading spaces shift the
                        // index but give the same result.
                        var names = value.Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
                        this.NameField = names[0];
                        this.LastNameField = value.Substring(value.IndexOf(this.NameField) + this.NameField.Length).Trim();
                    }
                }
            }
        }

        /// <summary>
        /// This setter is plain. Setting LastName after Name replaces the split-off part but does
        /// not put it back into Name, and setting it first with a real value stops the split.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("lastName")]
        public string LastName
        {
            get
            {
                return this.LastNameField;
            }
            set
            {
                this.LastNameField = value;
            }
        }

        /// <summary>
        /// The attribute name is "Identifier" with a capital I, unlike the camelCase names around
        /// it, so the XML must match that exact case.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("Identifier")]
        public string Identifier
        {
            get
            {
                return this.IdentifierField;
            }
            set
            {
                this.IdentifierField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("cardNumber")]
        public decimal CardNumber
        {
            get
            {
                return this.CardNumberField;
            }
            set
            {
                this.CardNumberField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("creditCampaignCode")]
        public string CreditCampaignCode
        {
            get
            {
                return this.CreditCampaignCodeField;
            }
            set
            {
                this.CreditCampaignCodeField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("profileCode")]
        public string ProfileCode
        {
            get
            {
                return this.ProfileCodeField;
            }
            set
            {
                this.ProfileCodeField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("limitedBenefits")]
        public string LimitedBenefits
        {
            get
            {
                return this.LimitedBenefitsField;
            }
            set
            {
                this.LimitedBenefitsField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("segment")]
        public string Segment
        {
            get
            {
                return this.SegmentField;
            }
            set
            {
                this.SegmentField = value;
            }
        }

        /// <summary>
        /// Amount, like RemainingAmount, is left out at 0 or below.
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

        [System.Xml.Serialization.XmlAttributeAttribute("raffleData")]
        public string RaffleData
        {
            get
            {
                return this.RaffleDataField;
            }
            set
            {
                this.RaffleDataField = value;
            }
        }
    }
}
