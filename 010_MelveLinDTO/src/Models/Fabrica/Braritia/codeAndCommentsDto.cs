#pragma warning disable

namespace MelveLin.DTO.Models.Fabrica.Braritia {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cnh.capgemini.com/jobcard-dms/wsdl")]
    public class codeAndCommentsDto {
        
        private string causalPartField;
        
        private string technicianNoteField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string causalPart {
            get {
                return this.causalPartField;
            }
            set {
                this.causalPartField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string technicianNote {
            get {
                return this.technicianNoteField;
            }
            set {
                this.technicianNoteField = value;
            }
        }
    }
}

#pragma warning restore
