using System.Xml.Serialization;

#pragma warning disable 1591
namespace MelveLin.DTO.Models.Fabrica.Braritia
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cnh.capgemini.com/jobcard-dms/wsdl")]
    public class taxDto {
        
        private string descriptionField;
        
        private bool exemptField;
        
        private bool exemptFieldSpecified;
        
        private string exemptIDField;
        
        private bool isExemptField;
        
        private bool isExemptFieldSpecified;
        
        private bool isTaxCapitalizedField;
        
        private bool isTaxCapitalizedFieldSpecified;
        
        private bool isTaxableField;
        
        private bool isTaxableFieldSpecified;
        
        private float nonTaxableAmountField;
        
        private bool nonTaxableAmountFieldSpecified;
        
        private string paidToField;
        
        private int ratePercentField;
        
        private bool ratePercentFieldSpecified;
        
        private string statusCodeField;
        
        private float taxAmountField;
        
        private bool taxAmountFieldSpecified;
        
        private bool taxCapitalizedField;
        
        private bool taxCapitalizedFieldSpecified;
        
        private bool taxableField;
        
        private bool taxableFieldSpecified;
        
        private float totalTaxableAmountField;
        
        private bool totalTaxableAmountFieldSpecified;
        
        private string typeCodeField;
        
        private string typeIdCodeField;
        
        private float unitSalesTaxAmountField;
        
        private bool unitSalesTaxAmountFieldSpecified;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool exempt {
            get {
                return this.exemptField;
            }
            set {
                this.exemptField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool exemptSpecified {
            get {
                return this.exemptFieldSpecified;
            }
            set {
                this.exemptFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string exemptID {
            get {
                return this.exemptIDField;
            }
            set {
                this.exemptIDField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool isExempt {
            get {
                return this.isExemptField;
            }
            set {
                this.isExemptField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool isExemptSpecified {
            get {
                return this.isExemptFieldSpecified;
            }
            set {
                this.isExemptFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool isTaxCapitalized {
            get {
                return this.isTaxCapitalizedField;
            }
            set {
                this.isTaxCapitalizedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool isTaxCapitalizedSpecified {
            get {
                return this.isTaxCapitalizedFieldSpecified;
            }
            set {
                this.isTaxCapitalizedFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool isTaxable {
            get {
                return this.isTaxableField;
            }
            set {
                this.isTaxableField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool isTaxableSpecified {
            get {
                return this.isTaxableFieldSpecified;
            }
            set {
                this.isTaxableFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public float nonTaxableAmount {
            get {
                return this.nonTaxableAmountField;
            }
            set {
                this.nonTaxableAmountField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool nonTaxableAmountSpecified {
            get {
                return this.nonTaxableAmountFieldSpecified;
            }
            set {
                this.nonTaxableAmountFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string paidTo {
            get {
                return this.paidToField;
            }
            set {
                this.paidToField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int ratePercent {
            get {
                return this.ratePercentField;
            }
            set {
                this.ratePercentField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ratePercentSpecified {
            get {
                return this.ratePercentFieldSpecified;
            }
            set {
                this.ratePercentFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string statusCode {
            get {
                return this.statusCodeField;
            }
            set {
                this.statusCodeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public float taxAmount {
            get {
                return this.taxAmountField;
            }
            set {
                this.taxAmountField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool taxAmountSpecified {
            get {
                return this.taxAmountFieldSpecified;
            }
            set {
                this.taxAmountFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool taxCapitalized {
            get {
                return this.taxCapitalizedField;
            }
            set {
                this.taxCapitalizedField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool taxCapitalizedSpecified {
            get {
                return this.taxCapitalizedFieldSpecified;
            }
            set {
                this.taxCapitalizedFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool taxable {
            get {
                return this.taxableField;
            }
            set {
                this.taxableField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool taxableSpecified {
            get {
                return this.taxableFieldSpecified;
            }
            set {
                this.taxableFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public float totalTaxableAmount {
            get {
                return this.totalTaxableAmountField;
            }
            set {
                this.totalTaxableAmountField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool totalTaxableAmountSpecified {
            get {
                return this.totalTaxableAmountFieldSpecified;
            }
            set {
                this.totalTaxableAmountFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string typeCode {
            get {
                return this.typeCodeField;
            }
            set {
                this.typeCodeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string typeIdCode {
            get {
                return this.typeIdCodeField;
            }
            set {
                this.typeIdCodeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public float unitSalesTaxAmount {
            get {
                return this.unitSalesTaxAmountField;
            }
            set {
                this.unitSalesTaxAmountField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool unitSalesTaxAmountSpecified {
            get {
                return this.unitSalesTaxAmountFieldSpecified;
            }
            set {
                this.unitSalesTaxAmountFieldSpecified = value;
            }
        }
    }
}

#pragma warning restore 1591
