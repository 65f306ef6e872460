namespace MelveLin.DTO.Models.Fabrica.Braritia
{
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cnh.capgemini.com/jobcard-dms/wsdl")]
    public class usagePreferenceDto {
        
        private string[] availablePeriodField;
        
        private string preferredIndicatorField;
        
        private int priorityRankingNumericField;
        
        private bool priorityRankingNumericFieldSpecified;
        
        private string unavailablePeriodField;
        
        [System.Xml.Serialization.XmlElementAttribute("availablePeriod", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        public string[] availablePeriod {
            get {
                return this.availablePeriodField;
            }
            set {
                this.availablePeriodField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string preferredIndicator {
            get {
                return this.preferredIndicatorField;
            }
            set {
                this.preferredIndicatorField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int priorityRankingNumeric {
            get {
                return this.priorityRankingNumericField;
            }
            set {
                this.priorityRankingNumericField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool priorityRankingNumericSpecified {
            get {
                return this.priorityRankingNumericFieldSpecified;
            }
            set {
                this.priorityRankingNumericFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string unavailablePeriod {
            get {
                return this.unavailablePeriodField;
            }
            set {
                this.unavailablePeriodField = value;
            }
        }
    }
}
