namespace MelveLin.DTO.Models.Fabrica.Braritia
{
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cnh.capgemini.com/jobcard-dms/wsdl")]
    public class privacyDto {
        
        private string privacyIndicatorField;
        
        private privacyPeriodDto privacyPeriodField;
        
        private string privacyTypeStringField;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string privacyIndicator {
            get {
                return this.privacyIndicatorField;
            }
            set {
                this.privacyIndicatorField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public privacyPeriodDto privacyPeriod {
            get {
                return this.privacyPeriodField;
            }
            set {
                this.privacyPeriodField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string privacyTypeString {
            get {
                return this.privacyTypeStringField;
            }
            set {
                this.privacyTypeStringField = value;
            }
        }
    }
}
