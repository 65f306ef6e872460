namespace MelveLin.DTO.Models.Fabrica.Braritia
{
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cnh.capgemini.com/jobcard-dms/wsdl")]
    public class communicationDto {
        
        private string accessField;
        
        private string areaNumberCodeField;
        
        private string channelCodeField;
        
        private string completeNumberField;
        
        private string countryNumberCodeField;
        
        private string extensionNumberField;
        
        private string htmlPreferredIndicatorField;
        
        private string localNumberField;
        
        private System.DateTime ownershipStartDateField;
        
        private bool ownershipStartDateFieldSpecified;
        
        private privacyDto privacyField;
        
        private string serviceProviderNameField;
        
        private string uriIdField;
        
        private usagePreferenceDto usagePreferenceField;
        
        private string useCodeField;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string access {
            get {
                return this.accessField;
            }
            set {
                this.accessField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string areaNumberCode {
            get {
                return this.areaNumberCodeField;
            }
            set {
                this.areaNumberCodeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string channelCode {
            get {
                return this.channelCodeField;
            }
            set {
                this.channelCodeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string completeNumber {
            get {
                return this.completeNumberField;
            }
            set {
                this.completeNumberField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string countryNumberCode {
            get {
                return this.countryNumberCodeField;
            }
            set {
                this.countryNumberCodeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string extensionNumber {
            get {
                return this.extensionNumberField;
            }
            set {
                this.extensionNumberField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string htmlPreferredIndicator {
            get {
                return this.htmlPreferredIndicatorField;
            }
            set {
                this.htmlPreferredIndicatorField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string localNumber {
            get {
                return this.localNumberField;
            }
            set {
                this.localNumberField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public System.DateTime ownershipStartDate {
            get {
                return this.ownershipStartDateField;
            }
            set {
                this.ownershipStartDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ownershipStartDateSpecified {
            get {
                return this.ownershipStartDateFieldSpecified;
            }
            set {
                this.ownershipStartDateFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public privacyDto privacy {
            get {
                return this.privacyField;
            }
            set {
                this.privacyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string serviceProviderName {
            get {
                return this.serviceProviderNameField;
            }
            set {
                this.serviceProviderNameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string uriId {
            get {
                return this.uriIdField;
            }
            set {
                this.uriIdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public usagePreferenceDto usagePreference {
            get {
                return this.usagePreferenceField;
            }
            set {
                this.usagePreferenceField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string useCode {
            get {
                return this.useCodeField;
            }
            set {
                this.useCodeField = value;
            }
        }
    }
}
