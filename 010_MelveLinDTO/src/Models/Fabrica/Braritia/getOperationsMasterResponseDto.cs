namespace MelveLin.DTO.Models.Fabrica.Braritia
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cnh.capgemini.com/jobcard-dms/wsdl")]
    public class getOperationsMasterResponseDto {
        
        private laborOperationsHeaderDto laborOperationHeaderField;
        
        private laborOperationsDetailDto[] laborOperationsDetailField;
        
        private responseBaseDto responseField;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public laborOperationsHeaderDto laborOperationHeader {
            get {
                return this.laborOperationHeaderField;
            }
            set {
                this.laborOperationHeaderField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("laborOperationsDetail", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        public laborOperationsDetailDto[] laborOperationsDetail {
            get {
                return this.laborOperationsDetailField;
            }
            set {
                this.laborOperationsDetailField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public responseBaseDto response {
            get {
                return this.responseField;
            }
            set {
                this.responseField = value;
            }
        }
    }
}
