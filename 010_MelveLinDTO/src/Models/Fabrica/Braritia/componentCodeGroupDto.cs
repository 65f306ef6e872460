namespace MelveLin.DTO.Models.Fabrica.Braritia
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cnh.capgemini.com/jobcard-dms/wsdl")]
    public class componentCodeGroupDto {
        
        private string componentCodeField;
        
        private string componentCodeDescriptionField;
        
        private string componentGroupIdField;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string componentCode {
            get {
                return this.componentCodeField;
            }
            set {
                this.componentCodeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string componentCodeDescription {
            get {
                return this.componentCodeDescriptionField;
            }
            set {
                this.componentCodeDescriptionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string componentGroupId {
            get {
                return this.componentGroupIdField;
            }
            set {
                this.componentGroupIdField = value;
            }
        }
    }
}
