namespace MelveLin.DTO.Models.Fabrica.Braritia
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cnh.capgemini.com/jobcard-dms/wsdl")]
    public class laborOperationsHeaderBaseDto {
        
        private System.DateTime documentDateTimeField;
        
        private bool documentDateTimeFieldSpecified;
        
        private documentIdentificationGroupDto documentIdentificationGroupField;
        
        private string scondaryPasswordField;
        
        private string secondaryDealerNumberIdField;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public System.DateTime documentDateTime {
            get {
                return this.documentDateTimeField;
            }
            set {
                this.documentDateTimeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool documentDateTimeSpecified {
            get {
                return this.documentDateTimeFieldSpecified;
            }
            set {
                this.documentDateTimeFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public documentIdentificationGroupDto documentIdentificationGroup {
            get {
                return this.documentIdentificationGroupField;
            }
            set {
                this.documentIdentificationGroupField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string scondaryPassword {
            get {
                return this.scondaryPasswordField;
            }
            set {
                this.scondaryPasswordField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string secondaryDealerNumberId {
            get {
                return this.secondaryDealerNumberIdField;
            }
            set {
                this.secondaryDealerNumberIdField = value;
            }
        }
    }
}
