namespace MelveLin.DTO.Models.Fabrica.Braritia
{
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cnh.capgemini.com/jobcard-dms/wsdl")]
    public class transmissionGroupDto {
        
        private string transmissionCodeField;
        
        private string transmissionTypeCodeField;
        
        private string transmissionTypeNameField;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string transmissionCode {
            get {
                return this.transmissionCodeField;
            }
            set {
                this.transmissionCodeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string transmissionTypeCode {
            get {
                return this.transmissionTypeCodeField;
            }
            set {
                this.transmissionTypeCodeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string transmissionTypeName {
            get {
                return this.transmissionTypeNameField;
            }
            set {
                this.transmissionTypeNameField = value;
            }
        }
    }
}
