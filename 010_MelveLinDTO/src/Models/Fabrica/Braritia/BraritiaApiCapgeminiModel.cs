using System.Xml.Serialization;

namespace MelveLin.DTO.Models.Fabrica.Braritia
{
    public class UpsertOrderRequest
    {
        public repairOrderDto RepairOrderHeader { get; set; }

        public jobDto[] Jobs { get; set; }

        public travelDto[] Travels { get; set; }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://cnh.capgemini.com/jobcard-dms/wsdl")]
    public partial class getVehicleResponseDto
    {

        private responseBaseDto responseField;

        private vehicleDto vehicleField;

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public responseBaseDto response
        {
            get
            {
                return this.responseField;
            }
            set
            {
                this.responseField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public vehicleDto vehicle
        {
            get
            {
                return this.vehicleField;
            }
            set
            {
                this.vehicleField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://cnh.capgemini.com/jobcard-dms/wsdl")]
    public partial class responseBaseDto
    {

        private string codeField;

        private string descriptionField;

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string code
        {
            get
            {
                return this.codeField;
            }
            set
            {
                this.codeField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string description
        {
            get
            {
                return this.descriptionField;
            }
            set
            {
                this.descriptionField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://cnh.capgemini.com/jobcard-dms/wsdl")]
    public partial class getSyncVehiclesResponseDto
    {

        private responseBaseDto responseField;

        private vehicleDto[] vehiclesField;

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public responseBaseDto response
        {
            get
            {
                return this.responseField;
            }
            set
            {
                this.responseField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("vehicles", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public vehicleDto[] vehicles
        {
            get
            {
                return this.vehiclesField;
            }
            set
            {
                this.vehiclesField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://cnh.capgemini.com/jobcard-dms/wsdl")]
    public partial class vehicleDto
    {

        private colorGroupDto[] colorGroupField;

        private string driveTrainField;

        private engineDto[] engineField;

        private string fuelTypeCodeField;

        private System.DateTime inspectionDateField;

        private bool inspectionDateFieldSpecified;

        private inspectionDatesDto[] inspectionTypesField;

        private long lastKnownAcresField;

        private bool lastKnownAcresFieldSpecified;

        private long lastKnownBalesField;

        private bool lastKnownBalesFieldSpecified;

        private long lastKnownEngineHoursField;

        private bool lastKnownEngineHoursFieldSpecified;

        private long lastKnownMileageField;

        private bool lastKnownMileageFieldSpecified;

        private long lastKnownThreshingHoursField;

        private bool lastKnownThreshingHoursFieldSpecified;

        private string manufacturerNameField;

        private string modelField;

        private string modelDescriptionField;

        private string modelYearField;

        private string ownerIdField;

        private contactDto primaryContactField;

        private string registrationIDField;

        private string seriesCodeField;

        private string seriesNameField;

        private string stockNumberField;

        private transmissionGroupDto transmissionGroupField;

        private vehicleDimensionDto vehicleDimensionField;

        private string vehicleIDField;

        private vehicleIdentificationGroup vehicleIdentificationGroupField;

        private System.DateTime vehicleInvoiceDateField;

        private bool vehicleInvoiceDateFieldSpecified;

        private string[] vehicleNoteField;

        private int vehiclePassengersNumericField;

        private bool vehiclePassengersNumericFieldSpecified;

        private measureDto vehicleWeightMeasureField;

        [System.Xml.Serialization.XmlElementAttribute("colorGroup", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public colorGroupDto[] colorGroup
        {
            get
            {
                return this.colorGroupField;
            }
            set
            {
                this.colorGroupField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string driveTrain
        {
            get
            {
                return this.driveTrainField;
            }
            set
            {
                this.driveTrainField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("engine", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public engineDto[] engine
        {
            get
            {
                return this.engineField;
            }
            set
            {
                this.engineField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string fuelTypeCode
        {
            get
            {
                return this.fuelTypeCodeField;
            }
            set
            {
                this.fuelTypeCodeField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public System.DateTime inspectionDate
        {
            get
            {
                return this.inspectionDateField;
            }
            set
            {
                this.inspectionDateField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool inspectionDateSpecified
        {
            get
            {
                return this.inspectionDateFieldSpecified;
            }
            set
            {
                this.inspectionDateFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("inspectionTypes", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public inspectionDatesDto[] inspectionTypes
        {
            get
            {
                return this.inspectionTypesField;
            }
            set
            {
                this.inspectionTypesField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public long lastKnownAcres
        {
            get
            {
                return this.lastKnownAcresField;
            }
            set
            {
                this.lastKnownAcresField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool lastKnownAcresSpecified
        {
            get
            {
                return this.lastKnownAcresFieldSpecified;
            }
            set
            {
                this.lastKnownAcresFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public long lastKnownBales
        {
            get
            {
                return this.lastKnownBalesField;
            }
            set
            {
                this.lastKnownBalesField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool lastKnownBalesSpecified
        {
            get
            {
                return this.lastKnownBalesFieldSpecified;
            }
            set
            {
                this.lastKnownBalesFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public long lastKnownEngineHours
        {
            get
            {
                return this.lastKnownEngineHoursField;
            }
            set
            {
                this.lastKnownEngineHoursField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool lastKnownEngineHoursSpecified
        {
            get
            {
                return this.lastKnownEngineHoursFieldSpecified;
            }
            set
            {
                this.lastKnownEngineHoursFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public long lastKnownMileage
        {
            get
            {
                return this.lastKnownMileageField;
            }
            set
            {
                this.lastKnownMileageField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool lastKnownMileageSpecified
        {
            get
            {
                return this.lastKnownMileageFieldSpecified;
            }
            set
            {
                this.lastKnownMileageFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public long lastKnownThreshingHours
        {
            get
            {
                return this.lastKnownThreshingHoursField;
            }
            set
            {
                this.lastKnownThreshingHoursField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool lastKnownThreshingHoursSpecified
        {
            get
            {
                return this.lastKnownThreshingHoursFieldSpecified;
            }
            set
            {
                this.lastKnownThreshingHoursFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string manufacturerName
        {
            get
            {
                return this.manufacturerNameField;
            }
            set
            {
                this.manufacturerNameField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string model
        {
            get
            {
                return this.modelField;
            }
            set
            {
                this.modelField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string modelDescription
        {
            get
            {
                return this.modelDescriptionField;
            }
            set
            {
                this.modelDescriptionField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string modelYear
        {
            get
            {
                return this.modelYearField;
            }
            set
            {
                this.modelYearField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ownerId
        {
            get
            {
                return this.ownerIdField;
            }
            set
            {
                this.ownerIdField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public contactDto primaryContact
        {
            get
            {
                return this.primaryContactField;
            }
            set
            {
                this.primaryContactField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string registrationID
        {
            get
            {
                return this.registrationIDField;
            }
            set
            {
                this.registrationIDField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string seriesCode
        {
            get
            {
                return this.seriesCodeField;
            }
            set
            {
                this.seriesCodeField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string seriesName
        {
            get
            {
                return this.seriesNameField;
            }
            set
            {
                this.seriesNameField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string stockNumber
        {
            get
            {
                return this.stockNumberField;
            }
            set
            {
                this.stockNumberField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public transmissionGroupDto transmissionGroup
        {
            get
            {
                return this.transmissionGroupField;
            }
            set
            {
                this.transmissionGroupField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public vehicleDimensionDto vehicleDimension
        {
            get
            {
                return this.vehicleDimensionField;
            }
            set
            {
                this.vehicleDimensionField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string vehicleID
        {
            get
            {
                return this.vehicleIDField;
            }
            set
            {
                this.vehicleIDField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public vehicleIdentificationGroup vehicleIdentificationGroup
        {
            get
            {
                return this.vehicleIdentificationGroupField;
            }
            set
            {
                this.vehicleIdentificationGroupField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public System.DateTime vehicleInvoiceDate
        {
            get
            {
                return this.vehicleInvoiceDateField;
            }
            set
            {
                this.vehicleInvoiceDateField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool vehicleInvoiceDateSpecified
        {
            get
            {
                return this.vehicleInvoiceDateFieldSpecified;
            }
            set
            {
                this.vehicleInvoiceDateFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("vehicleNote", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public string[] vehicleNote
        {
            get
            {
                return this.vehicleNoteField;
            }
            set
            {
                this.vehicleNoteField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int vehiclePassengersNumeric
        {
            get
            {
                return this.vehiclePassengersNumericField;
            }
            set
            {
                this.vehiclePassengersNumericField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool vehiclePassengersNumericSpecified
        {
            get
            {
                return this.vehiclePassengersNumericFieldSpecified;
            }
            set
            {
                this.vehiclePassengersNumericFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public measureDto vehicleWeightMeasure
        {
            get
            {
                return this.vehicleWeightMeasureField;
            }
            set
            {
                this.vehicleWeightMeasureField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://cnh.capgemini.com/jobcard-dms/wsdl")]
    public partial class colorGroupDto
    {

        private string colorCodeChangeIndicatorField;

        private string colorDescriptionField;

        private string colorItemCodeField;

        private string colorNameField;

        private string manufacturerColorCodeField;

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string colorCodeChangeIndicator
        {
            get
            {
                return this.colorCodeChangeIndicatorField;
            }
            set
            {
                this.colorCodeChangeIndicatorField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string colorDescription
        {
            get
            {
                return this.colorDescriptionField;
            }
            set
            {
                this.colorDescriptionField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string colorItemCode
        {
            get
            {
                return this.colorItemCodeField;
            }
            set
            {
                this.colorItemCodeField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string colorName
        {
            get
            {
                return this.colorNameField;
            }
            set
            {
                this.colorNameField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string manufacturerColorCode
        {
            get
            {
                return this.manufacturerColorCodeField;
            }
            set
            {
                this.manufacturerColorCodeField = value;
            }
        }
    }
}
