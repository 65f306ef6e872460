namespace MelveLin.DTO.Models.Fabrica.Braritia
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cnh.capgemini.com/jobcard-dms/wsdl")]
    public class laborOperationsHeaderDto {
        
        private string deliveryTypeCodeField;
        
        private laborOperationCodesDto laborOperationCodesField;
        
        private laborOperationsHeaderBaseDto laborOperationsHeaderBaseField;
        
        private string originalLanguageCodeField;
        
        private string requestCodeField;
        
        private string[] vehicleIdField;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string deliveryTypeCode {
            get {
                return this.deliveryTypeCodeField;
            }
            set {
                this.deliveryTypeCodeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public laborOperationCodesDto laborOperationCodes {
            get {
                return this.laborOperationCodesField;
            }
            set {
                this.laborOperationCodesField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public laborOperationsHeaderBaseDto laborOperationsHeaderBase {
            get {
                return this.laborOperationsHeaderBaseField;
            }
            set {
                this.laborOperationsHeaderBaseField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string originalLanguageCode {
            get {
                return this.originalLanguageCodeField;
            }
            set {
                this.originalLanguageCodeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string requestCode {
            get {
                return this.requestCodeField;
            }
            set {
                this.requestCodeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("vehicleId", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        public string[] vehicleId {
            get {
                return this.vehicleIdField;
            }
            set {
                this.vehicleIdField = value;
            }
        }
    }
}
