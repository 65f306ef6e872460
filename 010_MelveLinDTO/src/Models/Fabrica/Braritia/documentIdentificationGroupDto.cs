#pragma warning disable

namespace MelveLin.DTO.Models.Fabrica.Braritia {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cnh.capgemini.com/jobcard-dms/wsdl")]
    public class documentIdentificationGroupDto {
        
        private documentIdentificationTypeDto[] alternateDocumentIdentificationField;
        
        private documentIdentificationTypeDto documentIdentificationField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("alternateDocumentIdentification", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        public documentIdentificationTypeDto[] alternateDocumentIdentification {
            get {
                return this.alternateDocumentIdentificationField;
            }
            set {
                this.alternateDocumentIdentificationField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public documentIdentificationTypeDto documentIdentification {
            get {
                return this.documentIdentificationField;
            }
            set {
                this.documentIdentificationField = value;
            }
        }
    }
}

#pragma warning restore
