using System.Xml.Serialization;

#pragma warning disable 1591

namespace MelveLin.DTO.Models.Fabrica.Braritia
{
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cnh.capgemini.com/jobcard-dms/wsdl")]
    public class serviceComponentDto {
        
        private string componentIdField;
        
        private string dmsIdField;
        
        private string documentIdField;
        
        private int expenseDaysField;
        
        private bool expenseDaysFieldSpecified;

        private int expenseHoursField;
        
        private bool expenseHoursFieldSpecified;
        
        private bool isAutomaticComponentField;
        
        private bool isAutomaticComponentFieldSpecified;
        
        private string manufacturerNameField;
        
        private pricingDto[] pricingField;
        
        private int quantityField;
        
        private bool quantityFieldSpecified;
        
        private string serviceCodeField;
        
        private string serviceDescriptionField;
        
        private string serviceTypeField;
        
        private taxDto[] taxField;
        
        private long totalDistanceField;
        
        private bool totalDistanceFieldSpecified;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string componentId {
            get {
                return this.componentIdField;
            }
            set {
                this.componentIdField = value;
            }
        }
        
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
        public string documentId {
            get {
                return this.documentIdField;
            }
            set {
                this.documentIdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int expenseDays {
            get {
                return this.expenseDaysField;
            }
            set {
                this.expenseDaysField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool expenseDaysSpecified {
            get {
                return this.expenseDaysFieldSpecified;
            }
            set {
                this.expenseDaysFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int expenseHours {
            get {
                return this.expenseHoursField;
            }
            set {
                this.expenseHoursField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool expenseHoursSpecified {
            get {
                return this.expenseHoursFieldSpecified;
            }
            set {
                this.expenseHoursFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool isAutomaticComponent {
            get {
                return this.isAutomaticComponentField;
            }
            set {
                this.isAutomaticComponentField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool isAutomaticComponentSpecified {
            get {
                return this.isAutomaticComponentFieldSpecified;
            }
            set {
                this.isAutomaticComponentFieldSpecified = value;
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
        public int quantity {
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
        public string serviceCode {
            get {
                return this.serviceCodeField;
            }
            set {
                this.serviceCodeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string serviceDescription {
            get {
                return this.serviceDescriptionField;
            }
            set {
                this.serviceDescriptionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string serviceType {
            get {
                return this.serviceTypeField;
            }
            set {
                this.serviceTypeField = value;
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
        public long totalDistance {
            get {
                return this.totalDistanceField;
            }
            set {
                this.totalDistanceField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool totalDistanceSpecified {
            get {
                return this.totalDistanceFieldSpecified;
            }
            set {
                this.totalDistanceFieldSpecified = value;
            }
        }
    }
}

#pragma warning restore 1591
