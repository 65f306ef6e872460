namespace MelveLin.DTO.Models.Fabrica.Braritia
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cnh.capgemini.com/jobcard-dms/wsdl")]
    public class laborOperationsDetailDto {
        
        private int additionalAllowanceMeasureField;
        
        private bool additionalAllowanceMeasureFieldSpecified;
        
        private string componentIdField;
        
        private int costRateCodeField;
        
        private bool costRateCodeFieldSpecified;
        
        private string laborActionCodeField;
        
        private int laborAllowanceMeasureField;
        
        private bool laborAllowanceMeasureFieldSpecified;
        
        private string laborOperationCommentField;
        
        private string laborOperationDescriptionField;
        
        private string laborOperationIdField;
        
        private string laborOperationPartIdField;
        
        private string manufacturerNameField;
        
        private subletDto[] subletsField;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int additionalAllowanceMeasure {
            get {
                return this.additionalAllowanceMeasureField;
            }
            set {
                this.additionalAllowanceMeasureField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool additionalAllowanceMeasureSpecified {
            get {
                return this.additionalAllowanceMeasureFieldSpecified;
            }
            set {
                this.additionalAllowanceMeasureFieldSpecified = value;
            }
        }
        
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
        public int costRateCode {
            get {
                return this.costRateCodeField;
            }
            set {
                this.costRateCodeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool costRateCodeSpecified {
            get {
                return this.costRateCodeFieldSpecified;
            }
            set {
                this.costRateCodeFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string laborActionCode {
            get {
                return this.laborActionCodeField;
            }
            set {
                this.laborActionCodeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int laborAllowanceMeasure {
            get {
                return this.laborAllowanceMeasureField;
            }
            set {
                this.laborAllowanceMeasureField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool laborAllowanceMeasureSpecified {
            get {
                return this.laborAllowanceMeasureFieldSpecified;
            }
            set {
                this.laborAllowanceMeasureFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string laborOperationComment {
            get {
                return this.laborOperationCommentField;
            }
            set {
                this.laborOperationCommentField = value;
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
        public string laborOperationId {
            get {
                return this.laborOperationIdField;
            }
            set {
                this.laborOperationIdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string laborOperationPartId {
            get {
                return this.laborOperationPartIdField;
            }
            set {
                this.laborOperationPartIdField = value;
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
        
        [System.Xml.Serialization.XmlElementAttribute("sublets", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        public subletDto[] sublets {
            get {
                return this.subletsField;
            }
            set {
                this.subletsField = value;
            }
        }
    }
}
