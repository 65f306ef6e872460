namespace MelveLin.DTO.Models.Fabrica.Braritia
{
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cnh.capgemini.com/jobcard-dms/wsdl")]
    public class upsertOrderResponseDto {
        
        private jobDto[] jobsField;
        
        private repairOrderDto repairOrderHeaderField;
        
        private responseBaseDto responseField;
        
        private travelDto[] travelsField;
        
        [System.Xml.Serialization.XmlElementAttribute("jobs")]
        public jobDto[] jobs {
            get {
                return this.jobsField;
            }
            set {
                this.jobsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public repairOrderDto repairOrderHeader {
            get {
                return this.repairOrderHeaderField;
            }
            set {
                this.repairOrderHeaderField = value;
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
        
        [System.Xml.Serialization.XmlElementAttribute("travels")]
        public travelDto[] travels {
            get {
                return this.travelsField;
            }
            set {
                this.travelsField = value;
            }
        }
    }
}
