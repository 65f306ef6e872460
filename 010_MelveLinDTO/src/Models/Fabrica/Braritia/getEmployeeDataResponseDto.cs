namespace MelveLin.DTO.Models.Fabrica.Braritia
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cnh.capgemini.com/jobcard-dms/wsdl")]
    public class getEmployeeDataResponseDto {
        
        private responseBaseDto responseField;
        
        private specifiedPersonDto[] specifiedPersonsField;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public responseBaseDto response {
            get {
                return this.responseField;
            }
            set {
                this.responseField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("specifiedPersons", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        public specifiedPersonDto[] specifiedPersons {
            get {
                return this.specifiedPersonsField;
            }
            set {
                this.specifiedPersonsField = value;
            }
        }
    }
}
