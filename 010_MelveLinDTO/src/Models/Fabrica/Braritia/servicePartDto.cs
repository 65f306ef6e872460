using System.Xml.Serialization;

#pragma warning disable 1591

namespace MelveLin.DTO.Models.Fabrica.Braritia
{
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cnh.capgemini.com/jobcard-dms/wsdl")]
    public class servicePartDto {
        
        private string dmsIdField;
        
        private string equivalentIDField;
        
        private int isKitField;
        
        private bool isKitFieldSpecified;
        
        private string[] itemDescriptionField;
        
        private string itemIDField;
        
        private string manufacturerNameField;
        
        private pricingDto[] pricingField;
        
        private double quantityField;
        
        private bool quantityFieldSpecified;
        
        private replacementSerialNumberDto replacementSerialNumberField;
        
        private string serviceLaborIdField;
        
        private int servicePartLineField;
        
        private bool servicePartLineFieldSpecified;
        
        private taxDto[] taxField;
        
        private int typeflagField;
        
        private bool typeflagFieldSpecified;
        
        private string uniqueIDField;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string dmsId {
            get {
                return this.dmsIdField;
            }
            set {
                this.dmsIdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string equivalentID {
            get {
                return this.equivalentIDField;
            }
            set {
                this.equivalentIDField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int isKit {
            get {
                return this.isKitField;
            }
            set {
                this.isKitField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool isKitSpecified {
            get {
                return this.isKitFieldSpecified;
            }
            set {
                this.isKitFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("itemDescription", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        public string[] itemDescription {
            get {
                return this.itemDescriptionField;
            }
            set {
                this.itemDescriptionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string itemID {
            get {
                return this.itemIDField;
            }
            set {
                this.itemIDField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string manufacturerName {
            get {
                return this.manufacturerNameField;
            }
            set {
                this.manufacturerNameField = value;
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
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public double quantity {
            get {
                return this.quantityField;
            }
            set {
                this.quantityField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool quantitySpecified {
            get {
                return this.quantityFieldSpecified;
            }
            set {
                this.quantityFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public replacementSerialNumberDto replacementSerialNumber {
            get {
                return this.replacementSerialNumberField;
            }
            set {
                this.replacementSerialNumberField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string serviceLaborId {
            get {
                return this.serviceLaborIdField;
            }
            set {
                this.serviceLaborIdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int servicePartLine {
            get {
                return this.servicePartLineField;
            }
            set {
                this.servicePartLineField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool servicePartLineSpecified {
            get {
                return this.servicePartLineFieldSpecified;
            }
            set {
                this.servicePartLineFieldSpecified = value;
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
        public int typeflag {
            get {
                return this.typeflagField;
            }
            set {
                this.typeflagField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool typeflagSpecified {
            get {
                return this.typeflagFieldSpecified;
            }
            set {
                this.typeflagFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string uniqueID {
            get {
                return this.uniqueIDField;
            }
            set {
                this.uniqueIDField = value;
            }
        }
    }
}

#pragma warning restore 1591
