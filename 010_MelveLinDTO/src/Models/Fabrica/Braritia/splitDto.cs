using System.Xml.Serialization;

#pragma warning disable 1591
namespace MelveLin.DTO.Models.Fabrica.Braritia
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cnh.capgemini.com/jobcard-dms/wsdl")]
    public class splitDto {
        
        private int customerPercentField;
        
        private bool customerPercentFieldSpecified;
        
        private int internalPercentField;
        
        private bool internalPercentFieldSpecified;
        
        private pricingDto[] pricingField;
        
        private taxDto[] taxField;
        
        private string typeCode1Field;
        
        private string typeCode2Field;
        
        private string typeCode3Field;
        
        private string typeCode4Field;
        
        private int warrantyPercentField;
        
        private bool warrantyPercentFieldSpecified;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int customerPercent {
            get {
                return this.customerPercentField;
            }
            set {
                this.customerPercentField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool customerPercentSpecified {
            get {
                return this.customerPercentFieldSpecified;
            }
            set {
                this.customerPercentFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int internalPercent {
            get {
                return this.internalPercentField;
            }
            set {
                this.internalPercentField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool internalPercentSpecified {
            get {
                return this.internalPercentFieldSpecified;
            }
            set {
                this.internalPercentFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("pricing", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        public pricingDto[] pricing {
            get {
                return this.pricingField;
            }
            set {
                this.pricingField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("tax", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        public taxDto[] tax {
            get {
                return this.taxField;
            }
            set {
                this.taxField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string typeCode1 {
            get {
                return this.typeCode1Field;
            }
            set {
                this.typeCode1Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string typeCode2 {
            get {
                return this.typeCode2Field;
            }
            set {
                this.typeCode2Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string typeCode3 {
            get {
                return this.typeCode3Field;
            }
            set {
                this.typeCode3Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string typeCode4 {
            get {
                return this.typeCode4Field;
            }
            set {
                this.typeCode4Field = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int warrantyPercent {
            get {
                return this.warrantyPercentField;
            }
            set {
                this.warrantyPercentField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool warrantyPercentSpecified {
            get {
                return this.warrantyPercentFieldSpecified;
            }
            set {
                this.warrantyPercentFieldSpecified = value;
            }
        }
    }
}

#pragma warning restore 1591
