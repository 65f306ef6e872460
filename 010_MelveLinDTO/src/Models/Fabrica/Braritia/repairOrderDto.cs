#pragma warning disable

namespace MelveLin.DTO.Models.Fabrica.Braritia {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://cnh.capgemini.com/jobcard-dms/wsdl")]
    public class repairOrderDto {
        
        private string appointmentTypeField;
        
        private string customerAppointmentNumberField;
        
        private System.DateTime dateAppointmentInitiatedField;
        
        private bool dateAppointmentInitiatedFieldSpecified;
        
        private partyDto dealerPartyField;
        
        private System.DateTime documentDateTimeField;
        
        private bool documentDateTimeFieldSpecified;
        
        private documentIdentificationGroupDto documentIdentificationGroupField;
        
        private long inAcresNumericField;
        
        private bool inAcresNumericFieldSpecified;
        
        private long inBalesNumericField;
        
        private bool inBalesNumericFieldSpecified;
        
        private long inDistanceMesureField;
        
        private bool inDistanceMesureFieldSpecified;
        
        private long inEngOperatingHoursField;
        
        private bool inEngOperatingHoursFieldSpecified;
        
        private long inThreshingHoursNumericField;
        
        private bool inThreshingHoursNumericFieldSpecified;
        
        private inspectionDto[] inspectionsField;
        
        private long jobCountNumericField;
        
        private bool jobCountNumericFieldSpecified;
        
        private long laborActualHoursNumericField;
        
        private bool laborActualHoursNumericFieldSpecified;
        
        private string locationIDField;

        private string orderInternalNotesField;
        
        private string orderNotesField;
        
        private long outAcresNumericField;
        
        private bool outAcresNumericFieldSpecified;
        
        private long outBalesNumericField;
        
        private bool outBalesNumericFieldSpecified;
        
        private long outDistanceMesureField;
        
        private bool outDistanceMesureFieldSpecified;
        
        private long outEngOperatingHoursField;
        
        private bool outEngOperatingHoursFieldSpecified;
        
        private long outThreshingHoursNumericField;
        
        private bool outThreshingHoursNumericFieldSpecified;
        
        private partyDto ownerPartyField;
        
        private string payerTypeField;
        
        private priceDto[] priceField;
        
        private primaryDriverDto primaryDriverField;
        
        private System.DateTime promisedRepairCompletionDateTimeField;
        
        private bool promisedRepairCompletionDateTimeFieldSpecified;
        
        private System.DateTime repairEndDateField;
        
        private bool repairEndDateFieldSpecified;
        
        private System.DateTime repairOrderCompletedDateTimeField;
        
        private bool repairOrderCompletedDateTimeFieldSpecified;
        
        private System.DateTime repairOrderInvoiceDateTimeField;
        
        private bool repairOrderInvoiceDateTimeFieldSpecified;
        
        private System.DateTime repairOrderOpenedDateTimeField;
        
        private bool repairOrderOpenedDateTimeFieldSpecified;
        
        private repairOrderVehicleDto repairOrderVehicleField;
        
        private System.DateTime repairStartDateField;
        
        private bool repairStartDateFieldSpecified;
        
        private string roTypeField;
        
        private string secondaryReferenceNumberStringField;
        
        private partyDto[] serviceAdvisorPartyField;
        
        private serviceComponentDto[] serviceComponentsField;
        
        private repairOrderStatusDto[] statusField;
        
        private taxDto[] taxField;
        
        private partyDto testerField;
        
        private System.DateTime vehicleAcceptanceDateField;
        
        private bool vehicleAcceptanceDateFieldSpecified;
        
        private System.DateTime vehiclePickupDateTimeField;
        
        private bool vehiclePickupDateTimeFieldSpecified;
        
        private warrantyDto[] warrantiesField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string appointmentType {
            get {
                return this.appointmentTypeField;
            }
            set {
                this.appointmentTypeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string customerAppointmentNumber {
            get {
                return this.customerAppointmentNumberField;
            }
            set {
                this.customerAppointmentNumberField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public System.DateTime dateAppointmentInitiated {
            get {
                return this.dateAppointmentInitiatedField;
            }
            set {
                this.dateAppointmentInitiatedField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool dateAppointmentInitiatedSpecified {
            get {
                return this.dateAppointmentInitiatedFieldSpecified;
            }
            set {
                this.dateAppointmentInitiatedFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public partyDto dealerParty {
            get {
                return this.dealerPartyField;
            }
            set {
                this.dealerPartyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public System.DateTime documentDateTime {
            get {
                return this.documentDateTimeField;
            }
            set {
                this.documentDateTimeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool documentDateTimeSpecified {
            get {
                return this.documentDateTimeFieldSpecified;
            }
            set {
                this.documentDateTimeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public documentIdentificationGroupDto documentIdentificationGroup {
            get {
                return this.documentIdentificationGroupField;
            }
            set {
                this.documentIdentificationGroupField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public long inAcresNumeric {
            get {
                return this.inAcresNumericField;
            }
            set {
                this.inAcresNumericField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool inAcresNumericSpecified {
            get {
                return this.inAcresNumericFieldSpecified;
            }
            set {
                this.inAcresNumericFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public long inBalesNumeric {
            get {
                return this.inBalesNumericField;
            }
            set {
                this.inBalesNumericField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool inBalesNumericSpecified {
            get {
                return this.inBalesNumericFieldSpecified;
            }
            set {
                this.inBalesNumericFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public long inDistanceMesure {
            get {
                return this.inDistanceMesureField;
            }
            set {
                this.inDistanceMesureField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool inDistanceMesureSpecified {
            get {
                return this.inDistanceMesureFieldSpecified;
            }
            set {
                this.inDistanceMesureFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public long inEngOperatingHours {
            get {
                return this.inEngOperatingHoursField;
            }
            set {
                this.inEngOperatingHoursField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool inEngOperatingHoursSpecified {
            get {
                return this.inEngOperatingHoursFieldSpecified;
            }
            set {
                this.inEngOperatingHoursFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public long inThreshingHoursNumeric {
            get {
                return this.inThreshingHoursNumericField;
            }
            set {
                this.inThreshingHoursNumericField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool inThreshingHoursNumericSpecified {
            get {
                return this.inThreshingHoursNumericFieldSpecified;
            }
            set {
                this.inThreshingHoursNumericFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("inspections", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        public inspectionDto[] inspections {
            get {
                return this.inspectionsField;
            }
            set {
                this.inspectionsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public long jobCountNumeric {
            get {
                return this.jobCountNumericField;
            }
            set {
                this.jobCountNumericField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool jobCountNumericSpecified {
            get {
                return this.jobCountNumericFieldSpecified;
            }
            set {
                this.jobCountNumericFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public long laborActualHoursNumeric {
            get {
                return this.laborActualHoursNumericField;
            }
            set {
                this.laborActualHoursNumericField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool laborActualHoursNumericSpecified {
            get {
                return this.laborActualHoursNumericFieldSpecified;
            }
            set {
                this.laborActualHoursNumericFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string locationID {
            get {
                return this.locationIDField;
            }
            set {
                this.locationIDField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string orderInternalNotes {
            get {
                return this.orderInternalNotesField;
            }
            set {
                this.orderInternalNotesField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string orderNotes {
            get {
                return this.orderNotesField;
            }
            set {
                this.orderNotesField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public long outAcresNumeric {
            get {
                return this.outAcresNumericField;
            }
            set {
                this.outAcresNumericField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool outAcresNumericSpecified {
            get {
                return this.outAcresNumericFieldSpecified;
            }
            set {
                this.outAcresNumericFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public long outBalesNumeric {
            get {
                return this.outBalesNumericField;
            }
            set {
                this.outBalesNumericField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool outBalesNumericSpecified {
            get {
                return this.outBalesNumericFieldSpecified;
            }
            set {
                this.outBalesNumericFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public long outDistanceMesure {
            get {
                return this.outDistanceMesureField;
            }
            set {
                this.outDistanceMesureField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool outDistanceMesureSpecified {
            get {
                return this.outDistanceMesureFieldSpecified;
            }
            set {
                this.outDistanceMesureFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public long outEngOperatingHours {
            get {
                return this.outEngOperatingHoursField;
            }
            set {
                this.outEngOperatingHoursField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool outEngOperatingHoursSpecified {
            get {
                return this.outEngOperatingHoursFieldSpecified;
            }
            set {
                this.outEngOperatingHoursFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public long outThreshingHoursNumeric {
            get {
                return this.outThreshingHoursNumericField;
            }
            set {
                this.outThreshingHoursNumericField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool outThreshingHoursNumericSpecified {
            get {
                return this.outThreshingHoursNumericFieldSpecified;
            }
            set {
                this.outThreshingHoursNumericFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public partyDto ownerParty {
            get {
                return this.ownerPartyField;
            }
            set {
                this.ownerPartyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string payerType {
            get {
                return this.payerTypeField;
            }
            set {
                this.payerTypeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("price", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        public priceDto[] price {
            get {
                return this.priceField;
            }
            set {
                this.priceField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public primaryDriverDto primaryDriver {
            get {
                return this.primaryDriverField;
            }
            set {
                this.primaryDriverField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public System.DateTime promisedRepairCompletionDateTime {
            get {
                return this.promisedRepairCompletionDateTimeField;
            }
            set {
                this.promisedRepairCompletionDateTimeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool promisedRepairCompletionDateTimeSpecified {
            get {
                return this.promisedRepairCompletionDateTimeFieldSpecified;
            }
            set {
                this.promisedRepairCompletionDateTimeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public System.DateTime repairEndDate {
            get {
                return this.repairEndDateField;
            }
            set {
                this.repairEndDateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool repairEndDateSpecified {
            get {
                return this.repairEndDateFieldSpecified;
            }
            set {
                this.repairEndDateFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public System.DateTime repairOrderCompletedDateTime {
            get {
                return this.repairOrderCompletedDateTimeField;
            }
            set {
                this.repairOrderCompletedDateTimeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool repairOrderCompletedDateTimeSpecified {
            get {
                return this.repairOrderCompletedDateTimeFieldSpecified;
            }
            set {
                this.repairOrderCompletedDateTimeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public System.DateTime repairOrderInvoiceDateTime {
            get {
                return this.repairOrderInvoiceDateTimeField;
            }
            set {
                this.repairOrderInvoiceDateTimeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool repairOrderInvoiceDateTimeSpecified {
            get {
                return this.repairOrderInvoiceDateTimeFieldSpecified;
            }
            set {
                this.repairOrderInvoiceDateTimeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public System.DateTime repairOrderOpenedDateTime {
            get {
                return this.repairOrderOpenedDateTimeField;
            }
            set {
                this.repairOrderOpenedDateTimeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool repairOrderOpenedDateTimeSpecified {
            get {
                return this.repairOrderOpenedDateTimeFieldSpecified;
            }
            set {
                this.repairOrderOpenedDateTimeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public repairOrderVehicleDto repairOrderVehicle {
            get {
                return this.repairOrderVehicleField;
            }
            set {
                this.repairOrderVehicleField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public System.DateTime repairStartDate {
            get {
                return this.repairStartDateField;
            }
            set {
                this.repairStartDateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool repairStartDateSpecified {
            get {
                return this.repairStartDateFieldSpecified;
            }
            set {
                this.repairStartDateFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string roType {
            get {
                return this.roTypeField;
            }
            set {
                this.roTypeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string secondaryReferenceNumberString {
            get {
                return this.secondaryReferenceNumberStringField;
            }
            set {
                this.secondaryReferenceNumberStringField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("serviceAdvisorParty", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        public partyDto[] serviceAdvisorParty {
            get {
                return this.serviceAdvisorPartyField;
            }
            set {
                this.serviceAdvisorPartyField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("serviceComponents", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        public serviceComponentDto[] serviceComponents {
            get {
                return this.serviceComponentsField;
            }
            set {
                this.serviceComponentsField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("status", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        public repairOrderStatusDto[] status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("tax", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        public taxDto[] tax {
            get {
                return this.taxField;
            }
            set {
                this.taxField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public partyDto tester {
            get {
                return this.testerField;
            }
            set {
                this.testerField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public System.DateTime vehicleAcceptanceDate {
            get {
                return this.vehicleAcceptanceDateField;
            }
            set {
                this.vehicleAcceptanceDateField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool vehicleAcceptanceDateSpecified {
            get {
                return this.vehicleAcceptanceDateFieldSpecified;
            }
            set {
                this.vehicleAcceptanceDateFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public System.DateTime vehiclePickupDateTime {
            get {
                return this.vehiclePickupDateTimeField;
            }
            set {
                this.vehiclePickupDateTimeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool vehiclePickupDateTimeSpecified {
            get {
                return this.vehiclePickupDateTimeFieldSpecified;
            }
            set {
                this.vehiclePickupDateTimeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("warranties", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true)]
        public warrantyDto[] warranties {
            get {
                return this.warrantiesField;
            }
            set {
                this.warrantiesField = value;
            }
        }
    }
}

#pragma warning restore
