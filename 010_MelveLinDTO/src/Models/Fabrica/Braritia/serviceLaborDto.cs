using System.Xml.Serialization;

#pragma warning disable 1591

namespace MelveLin.DTO.Models.Fabrica.Braritia
{
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cnh.capgemini.com/jobcard-dms/wsdl")]
    public class serviceLaborDto {
        
        private string dmsIdField;
        
        private double laborAdditionalHoursField;
        
        private bool laborAdditionalHoursFieldSpecified;
        
        private double laborAllowanceHoursField;
        
        private bool laborAllowanceHoursFieldSpecified;
        
        private string laborOperationCodeField;
        
        private string laborOperationDescriptionField;
        
        private string laborOperationIDField;
        
        private float laborRateAmountField;
        
        private bool laborRateAmountFieldSpecified;
        
        private string manufacturerNameField;
        
        private string operationTypeField;
        
        private pricingDto[] pricingField;
        
        private taxDto[] taxField;
        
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
        public double laborAdditionalHours {
            get {
                return this.laborAdditionalHoursField;
            }
            set {
                this.laborAdditionalHoursField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool laborAdditionalHoursSpecified {
            get {
                return this.laborAdditionalHoursFieldSpecified;
            }
            set {
                this.laborAdditionalHoursFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public double laborAllowanceHours {
            get {
                return this.laborAllowanceHoursField;
            }
            set {
                this.laborAllowanceHoursField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool laborAllowanceHoursSpecified {
            get {
                return this.laborAllowanceHoursFieldSpecified;
            }
            set {
                this.laborAllowanceHoursFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string laborOperationCode {
            get {
                return this.laborOperationCodeField;
            }
            set {
                this.laborOperationCodeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string laborOperationDescription {
            get {
                return this.laborOperationDescriptionField;
            }
            set {
                this.laborOperationDescriptionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string laborOperationID {
            get {
                return this.laborOperationIDField;
            }
            set {
                this.laborOperationIDField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public float laborRateAmount {
            get {
                return this.laborRateAmountField;
            }
            set {
                this.laborRateAmountField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool laborRateAmountSpecified {
            get {
                return this.laborRateAmountFieldSpecified;
            }
            set {
                this.laborRateAmountFieldSpecified = value;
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
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string operationType {
            get {
                return this.operationTypeField;
            }
            set {
                this.operationTypeField = value;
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
    }
}

#pragma warning restore 1591
