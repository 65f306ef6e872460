using System.Xml.Serialization;

#pragma warning disable 1591

namespace MelveLin.DTO.Models.Fabrica.Braritia
{
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cnh.capgemini.com/jobcard-dms/wsdl")]
    public class replacementSerialNumberDto {
        
        private string compomentDescriptionField;
        
        private int itemIdField;
        
        private bool itemIdFieldSpecified;
        
        private string originalSerialNumberField;
        
        private string partTypeField;
        
        private string replacementSerialNumberField;
        
        private int replacementSerialNumberDistanceField;
        
        private bool replacementSerialNumberDistanceFieldSpecified;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string compomentDescription {
            get {
                return this.compomentDescriptionField;
            }
            set {
                this.compomentDescriptionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int itemId {
            get {
                return this.itemIdField;
            }
            set {
                this.itemIdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool itemIdSpecified {
            get {
                return this.itemIdFieldSpecified;
            }
            set {
                this.itemIdFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string originalSerialNumber {
            get {
                return this.originalSerialNumberField;
            }
            set {
                this.originalSerialNumberField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string partType {
            get {
                return this.partTypeField;
            }
            set {
                this.partTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string replacementSerialNumber {
            get {
                return this.replacementSerialNumberField;
            }
            set {
                this.replacementSerialNumberField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int replacementSerialNumberDistance {
            get {
                return this.replacementSerialNumberDistanceField;
            }
            set {
                this.replacementSerialNumberDistanceField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool replacementSerialNumberDistanceSpecified {
            get {
                return this.replacementSerialNumberDistanceFieldSpecified;
            }
            set {
                this.replacementSerialNumberDistanceFieldSpecified = value;
            }
        }
    }
}

#pragma warning restore 1591
