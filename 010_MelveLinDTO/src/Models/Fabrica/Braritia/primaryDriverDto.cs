#pragma warning disable

namespace MelveLin.DTO.Models.Fabrica.Braritia {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cnh.capgemini.com/jobcard-dms/wsdl")]
    public class primaryDriverDto {
        
        private partyDto driverPartyField;
        
        private int estimatedUsagePercentField;
        
        private bool estimatedUsagePercentFieldSpecified;
        
        private bool isPrimaryDriverField;
        
        private bool isPrimaryDriverFieldSpecified;

        private string relationshipDescriptionField;

        private string relationshipTypeCodeField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public partyDto driverParty {
            get {
                return this.driverPartyField;
            }
            set {
                this.driverPartyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int estimatedUsagePercent {
            get {
                return this.estimatedUsagePercentField;
            }
            set {
                this.estimatedUsagePercentField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool estimatedUsagePercentSpecified {
            get {
                return this.estimatedUsagePercentFieldSpecified;
            }
            set {
                this.estimatedUsagePercentFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool isPrimaryDriver {
            get {
                return this.isPrimaryDriverField;
            }
            set {
                this.isPrimaryDriverField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool isPrimaryDriverSpecified {
            get {
                return this.isPrimaryDriverFieldSpecified;
            }
            set {
                this.isPrimaryDriverFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string relationshipDescription {
            get {
                return this.relationshipDescriptionField;
            }
            set {
                this.relationshipDescriptionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string relationshipTypeCode {
            get {
                return this.relationshipTypeCodeField;
            }
            set {
                this.relationshipTypeCodeField = value;
            }
        }
    }
}

#pragma warning restore
