namespace MelveLin.DTO.Models.Fabrica.Braritia
{
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cnh.capgemini.com/jobcard-dms/wsdl")]
    public class jobDto {
        
        private bool addedOnRepairField;
        
        private bool addedOnRepairFieldSpecified;
        
        private codeAndCommentsExpandedDto codeAndCommentsField;
        
        private string companyField;
        
        private System.DateTime contractEndDateField;
        
        private bool contractEndDateFieldSpecified;
        
        private string contractNumberField;
        
        private System.DateTime contractStartDateField;
        
        private bool contractStartDateFieldSpecified;
        
        private diagnosticDto diagnosticField;
        
        private inspectionDto[] inspectionsField;
        
        private System.DateTime invoiceDateTimeField;
        
        private bool invoiceDateTimeFieldSpecified;
        
        private System.DateTime jobCompletionDateField;
        
        private bool jobCompletionDateFieldSpecified;
        
        private string jobNumberField;
        
        private jobPlanificationDto[] jobPlanificationsField;
        
        private jobStatusDto[] jobStatusField;
        
        private int laborActualHourField;
        
        private bool laborActualHourFieldSpecified;
        
        private int lineNumberField;
        
        private bool lineNumberFieldSpecified;
        
        private string marketField;
        
        private int mileageField;
        
        private bool mileageFieldSpecified;
        
        private string operationIDField;
        
        private string operationNameField;
        
        private string packageCodeField;
        
        private packageInformationDto packageInformationField;
        
        private string partNameCodeDescriptionField;
        
        private string partNameCodeIdField;
        
        private string sellingDealerField;
        
        private serviceCampaignDto[] serviceCampaignsField;
        
        private serviceComponentDto[] serviceComponentsField;
        
        private serviceLaborDto[] serviceLaborField;
        
        private string serviceLeadIDField;
        
        private servicePartDto[] servicePartsField;
        
        private partyDto[] serviceTechnicianPartyField;
        
        private splitDto[] splitsField;
        
        private string statusCodeField;
        
        private subletDto[] subletField;
        
        private partyDto testerField;
        
        private string vinField;
        
        private string warrantyClaimNumberField;
        
        private string warrantyTypeField;
        
        private string workshopInvoiceNumberField;
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool addedOnRepair {
            get {
                return this.addedOnRepairField;
            }
            set {
                this.addedOnRepairField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool addedOnRepairSpecified {
            get {
                return this.addedOnRepairFieldSpecified;
            }
            set {
                this.addedOnRepairFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public codeAndCommentsExpandedDto codeAndComments {
            get {
                return this.codeAndCommentsField;
            }
            set {
                this.codeAndCommentsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string company {
            get {
                return this.companyField;
            }
            set {
                this.companyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public System.DateTime contractEndDate {
            get {
                return this.contractEndDateField;
            }
            set {
                this.contractEndDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool contractEndDateSpecified {
            get {
                return this.contractEndDateFieldSpecified;
            }
            set {
                this.contractEndDateFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string contractNumber {
            get {
                return this.contractNumberField;
            }
            set {
                this.contractNumberField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public System.DateTime contractStartDate {
            get {
                return this.contractStartDateField;
            }
            set {
                this.contractStartDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool contractStartDateSpecified {
            get {
                return this.contractStartDateFieldSpecified;
            }
            set {
                this.contractStartDateFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public diagnosticDto diagnostic {
            get {
                return this.diagnosticField;
            }
            set {
                this.diagnosticField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("inspections", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        public inspectionDto[] inspections {
            get {
                return this.inspectionsField;
            }
            set {
                this.inspectionsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public System.DateTime invoiceDateTime {
            get {
                return this.invoiceDateTimeField;
            }
            set {
                this.invoiceDateTimeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool invoiceDateTimeSpecified {
            get {
                return this.invoiceDateTimeFieldSpecified;
            }
            set {
                this.invoiceDateTimeFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public System.DateTime jobCompletionDate {
            get {
                return this.jobCompletionDateField;
            }
            set {
                this.jobCompletionDateField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool jobCompletionDateSpecified {
            get {
                return this.jobCompletionDateFieldSpecified;
            }
            set {
                this.jobCompletionDateFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string jobNumber {
            get {
                return this.jobNumberField;
            }
            set {
                this.jobNumberField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("jobPlanifications", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        public jobPlanificationDto[] jobPlanifications {
            get {
                return this.jobPlanificationsField;
            }
            set {
                this.jobPlanificationsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("jobStatus", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        public jobStatusDto[] jobStatus {
            get {
                return this.jobStatusField;
            }
            set {
                this.jobStatusField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int laborActualHour {
            get {
                return this.laborActualHourField;
            }
            set {
                this.laborActualHourField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool laborActualHourSpecified {
            get {
                return this.laborActualHourFieldSpecified;
            }
            set {
                this.laborActualHourFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int lineNumber {
            get {
                return this.lineNumberField;
            }
            set {
                this.lineNumberField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool lineNumberSpecified {
            get {
                return this.lineNumberFieldSpecified;
            }
            set {
                this.lineNumberFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string market {
            get {
                return this.marketField;
            }
            set {
                this.marketField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int mileage {
            get {
                return this.mileageField;
            }
            set {
                this.mileageField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool mileageSpecified {
            get {
                return this.mileageFieldSpecified;
            }
            set {
                this.mileageFieldSpecified = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string operationID {
            get {
                return this.operationIDField;
            }
            set {
                this.operationIDField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string operationName {
            get {
                return this.operationNameField;
            }
            set {
                this.operationNameField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string packageCode {
            get {
                return this.packageCodeField;
            }
            set {
                this.packageCodeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public packageInformationDto packageInformation {
            get {
                return this.packageInformationField;
            }
            set {
                this.packageInformationField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string partNameCodeDescription {
            get {
                return this.partNameCodeDescriptionField;
            }
            set {
                this.partNameCodeDescriptionField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string partNameCodeId {
            get {
                return this.partNameCodeIdField;
            }
            set {
                this.partNameCodeIdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string sellingDealer {
            get {
                return this.sellingDealerField;
            }
            set {
                this.sellingDealerField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("serviceCampaigns", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        public serviceCampaignDto[] serviceCampaigns {
            get {
                return this.serviceCampaignsField;
            }
            set {
                this.serviceCampaignsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("serviceComponents", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        public serviceComponentDto[] serviceComponents {
            get {
                return this.serviceComponentsField;
            }
            set {
                this.serviceComponentsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("serviceLabor", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        public serviceLaborDto[] serviceLabor {
            get {
                return this.serviceLaborField;
            }
            set {
                this.serviceLaborField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string serviceLeadID {
            get {
                return this.serviceLeadIDField;
            }
            set {
                this.serviceLeadIDField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("serviceParts", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        public servicePartDto[] serviceParts {
            get {
                return this.servicePartsField;
            }
            set {
                this.servicePartsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("serviceTechnicianParty", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        public partyDto[] serviceTechnicianParty {
            get {
                return this.serviceTechnicianPartyField;
            }
            set {
                this.serviceTechnicianPartyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("splits", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        public splitDto[] splits {
            get {
                return this.splitsField;
            }
            set {
                this.splitsField = value;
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
        
        [System.Xml.Serialization.XmlElementAttribute("sublet", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        public subletDto[] sublet {
            get {
                return this.subletField;
            }
            set {
                this.subletField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public partyDto tester {
            get {
                return this.testerField;
            }
            set {
                this.testerField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string vin {
            get {
                return this.vinField;
            }
            set {
                this.vinField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string warrantyClaimNumber {
            get {
                return this.warrantyClaimNumberField;
            }
            set {
                this.warrantyClaimNumberField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string warrantyType {
            get {
                return this.warrantyTypeField;
            }
            set {
                this.warrantyTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string workshopInvoiceNumber {
            get {
                return this.workshopInvoiceNumberField;
            }
            set {
                this.workshopInvoiceNumberField = value;
            }
        }
    }
}
