namespace MelveLin.DTO.Models.Fabrica.Braritia
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cnh.capgemini.com/jobcard-dms/wsdl")]
    public class componentGroupDto {
        
        private string componentGroupDescriptionField;
        
        private string componentGroupIdField;
        
        private string majorGroupIdField;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string componentGroupDescription {
            get {
                return this.componentGroupDescriptionField;
            }
            set {
                this.componentGroupDescriptionField = value;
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
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string majorGroupId {
            get {
                return this.majorGroupIdField;
            }
            set {
                this.majorGroupIdField = value;
            }
        }
    }
}
