using System;
using System.Xml.Serialization;

namespace MelveLin.DTO.Models.Fabrica.Braritia
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://cnh.capgemini.com/jobcard-dms/wsdl")]
    public class engineDto
    {

        private measureDto alternatorOutputMeasureField;

        private measureDto batterySizeRequirementsMeasureField;

        private string boatEngineLocationCodeField;

        private string boatEngineTypeCodeField;

        private measureDto boreMeasureField;

        private colorGroupDto[] colorGroupField;

        private measureDto compressionPressureMeasureField;

        private measureDto compressionRatioMeasureField;

        private string conditionField;

        private string coolingSystemField;

        private measureDto currentDrawMeasureField;

        private string cylinderConfigurationCodeField;

        private string[] detailedEngineDescriptionField;

        private measureDto displacementMeasureField;

        private string driveSerialStringField;

        private string[] driveTransmissionDescriptionField;

        private measureDto dryWeightMeasureField;

        private measurementDto[] effectiveMeanPressureMeasureField;

        private string emissionsField;

        private engineDimensionsDto[] engineDimensionsField;

        private string engineSerialStringField;

        private measureDto fuelConsumptionMeasureField;

        private string fuelInductionSystemCodeField;

        private string fuelTypeCodeField;

        private measureDto fullThrottleOperatingRangeMaximumMeasureField;

        private gearRatioGroupDto[] gearRatioGroupField;

        private string[] generalEngineDescriptionField;

        private measureDto idleRevolutionPerMinuteForwardGearMinimumMeasureField;

        private string ignitionSystemField;

        private string itemIDField;

        private string lubricationSystemField;

        private string manufacturerNameField;

        private measurementDto[] meanPistonSpeedMeasureField;

        private string modelField;

        private string[] modelDescriptionField;

        private string modelYearField;

        private int numberOfEngineCylindersNumericField;

        private bool numberOfEngineCylindersNumericFieldSpecified;

        private measureDto operatingVoltageMeasureField;

        private measureDto peakThrustMeasureField;

        private measurementDto[] powerMeasureField;

        private string powerTrimIndicatorField;

        private string propellerTypeField;

        private string saleClassCodeField;

        private measureDto shaftLengthMeasureField;

        private string startingSystemTypeCodeField;

        private string steeringSystemField;

        private measureDto strokeMeasureField;

        private measureDto torqueMeasureField;

        private int totalEngineHoursNumericField;

        private bool totalEngineHoursNumericFieldSpecified;

        private string transmissionSerialStringField;

        private string transomShieldKitSerialStringField;

        private string vehicleStockStringField;

        private measureDto wetWeightMeasureField;

        private string vDriveSerialStringField;

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public measureDto alternatorOutputMeasure
        {
            get
            {
                return this.alternatorOutputMeasureField;
            }
            set
            {
                this.alternatorOutputMeasureField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public measureDto batterySizeRequirementsMeasure
        {
            get
            {
                return this.batterySizeRequirementsMeasureField;
            }
            set
            {
                this.batterySizeRequirementsMeasureField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string boatEngineLocationCode
        {
            get
            {
                return this.boatEngineLocationCodeField;
            }
            set
            {
                this.boatEngineLocationCodeField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string boatEngineTypeCode
        {
            get
            {
                return this.boatEngineTypeCodeField;
            }
            set
            {
                this.boatEngineTypeCodeField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public measureDto boreMeasure
        {
            get
            {
                return this.boreMeasureField;
            }
            set
            {
                this.boreMeasureField = value;
            }
        }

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
        public measureDto compressionPressureMeasure
        {
            get
            {
                return this.compressionPressureMeasureField;
            }
            set
            {
                this.compressionPressureMeasureField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public measureDto compressionRatioMeasure
        {
            get
            {
                return this.compressionRatioMeasureField;
            }
            set
            {
                this.compressionRatioMeasureField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string condition
        {
            get
            {
                return this.conditionField;
            }
            set
            {
                this.conditionField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string coolingSystem
        {
            get
            {
                return this.coolingSystemField;
            }
            set
            {
                this.coolingSystemField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public measureDto currentDrawMeasure
        {
            get
            {
                return this.currentDrawMeasureField;
            }
            set
            {
                this.currentDrawMeasureField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string cylinderConfigurationCode
        {
            get
            {
                return this.cylinderConfigurationCodeField;
            }
            set
            {
                this.cylinderConfigurationCodeField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("detailedEngineDescription", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public string[] detailedEngineDescription
        {
            get
            {
                return this.detailedEngineDescriptionField;
            }
            set
            {
                this.detailedEngineDescriptionField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public measureDto displacementMeasure
        {
            get
            {
                return this.displacementMeasureField;
            }
            set
            {
                this.displacementMeasureField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string driveSerialString
        {
            get
            {
                return this.driveSerialStringField;
            }
            set
            {
                this.driveSerialStringField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("driveTransmissionDescription", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public string[] driveTransmissionDescription
        {
            get
            {
                return this.driveTransmissionDescriptionField;
            }
            set
            {
                this.driveTransmissionDescriptionField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public measureDto dryWeightMeasure
        {
            get
            {
                return this.dryWeightMeasureField;
            }
            set
            {
                this.dryWeightMeasureField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("effectiveMeanPressureMeasure", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public measurementDto[] effectiveMeanPressureMeasure
        {
            get
            {
                return this.effectiveMeanPressureMeasureField;
            }
            set
            {
                this.effectiveMeanPressureMeasureField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string emissions
        {
            get
            {
                return this.emissionsField;
            }
            set
            {
                this.emissionsField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("engineDimensions", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public engineDimensionsDto[] engineDimensions
        {
            get
            {
                return this.engineDimensionsField;
            }
            set
            {
                this.engineDimensionsField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string engineSerialString
        {
            get
            {
                return this.engineSerialStringField;
            }
            set
            {
                this.engineSerialStringField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public measureDto fuelConsumptionMeasure
        {
            get
            {
                return this.fuelConsumptionMeasureField;
            }
            set
            {
                this.fuelConsumptionMeasureField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string fuelInductionSystemCode
        {
            get
            {
                return this.fuelInductionSystemCodeField;
            }
            set
            {
                this.fuelInductionSystemCodeField = value;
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
        public measureDto fullThrottleOperatingRangeMaximumMeasure
        {
            get
            {
                return this.fullThrottleOperatingRangeMaximumMeasureField;
            }
            set
            {
                this.fullThrottleOperatingRangeMaximumMeasureField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("gearRatioGroup", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public gearRatioGroupDto[] gearRatioGroup
        {
            get
            {
                return this.gearRatioGroupField;
            }
            set
            {
                this.gearRatioGroupField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("generalEngineDescription", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public string[] generalEngineDescription
        {
            get
            {
                return this.generalEngineDescriptionField;
            }
            set
            {
                this.generalEngineDescriptionField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public measureDto idleRevolutionPerMinuteForwardGearMinimumMeasure
        {
            get
            {
                return this.idleRevolutionPerMinuteForwardGearMinimumMeasureField;
            }
            set
            {
                this.idleRevolutionPerMinuteForwardGearMinimumMeasureField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ignitionSystem
        {
            get
            {
                return this.ignitionSystemField;
            }
            set
            {
                this.ignitionSystemField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string itemID
        {
            get
            {
                return this.itemIDField;
            }
            set
            {
                this.itemIDField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string lubricationSystem
        {
            get
            {
                return this.lubricationSystemField;
            }
            set
            {
                this.lubricationSystemField = value;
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

        [System.Xml.Serialization.XmlElementAttribute("meanPistonSpeedMeasure", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public measurementDto[] meanPistonSpeedMeasure
        {
            get
            {
                return this.meanPistonSpeedMeasureField;
            }
            set
            {
                this.meanPistonSpeedMeasureField = value;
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

        [System.Xml.Serialization.XmlElementAttribute("modelDescription", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public string[] modelDescription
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
        public int numberOfEngineCylindersNumeric
        {
            get
            {
                return this.numberOfEngineCylindersNumericField;
            }
            set
            {
                this.numberOfEngineCylindersNumericField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool numberOfEngineCylindersNumericSpecified
        {
            get
            {
                return this.numberOfEngineCylindersNumericFieldSpecified;
            }
            set
            {
                this.numberOfEngineCylindersNumericFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public measureDto operatingVoltageMeasure
        {
            get
            {
                return this.operatingVoltageMeasureField;
            }
            set
            {
                this.operatingVoltageMeasureField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public measureDto peakThrustMeasure
        {
            get
            {
                return this.peakThrustMeasureField;
            }
            set
            {
                this.peakThrustMeasureField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("powerMeasure", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public measurementDto[] powerMeasure
        {
            get
            {
                return this.powerMeasureField;
            }
            set
            {
                this.powerMeasureField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string powerTrimIndicator
        {
            get
            {
                return this.powerTrimIndicatorField;
            }
            set
            {
                this.powerTrimIndicatorField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string propellerType
        {
            get
            {
                return this.propellerTypeField;
            }
            set
            {
                this.propellerTypeField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string saleClassCode
        {
            get
            {
                return this.saleClassCodeField;
            }
            set
            {
                this.saleClassCodeField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public measureDto shaftLengthMeasure
        {
            get
            {
                return this.shaftLengthMeasureField;
            }
            set
            {
                this.shaftLengthMeasureField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string startingSystemTypeCode
        {
            get
            {
                return this.startingSystemTypeCodeField;
            }
            set
            {
                this.startingSystemTypeCodeField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string steeringSystem
        {
            get
            {
                return this.steeringSystemField;
            }
            set
            {
                this.steeringSystemField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public measureDto strokeMeasure
        {
            get
            {
                return this.strokeMeasureField;
            }
            set
            {
                this.strokeMeasureField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public measureDto torqueMeasure
        {
            get
            {
                return this.torqueMeasureField;
            }
            set
            {
                this.torqueMeasureField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int totalEngineHoursNumeric
        {
            get
            {
                return this.totalEngineHoursNumericField;
            }
            set
            {
                this.totalEngineHoursNumericField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool totalEngineHoursNumericSpecified
        {
            get
            {
                return this.totalEngineHoursNumericFieldSpecified;
            }
            set
            {
                this.totalEngineHoursNumericFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string transmissionSerialString
        {
            get
            {
                return this.transmissionSerialStringField;
            }
            set
            {
                this.transmissionSerialStringField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string transomShieldKitSerialString
        {
            get
            {
                return this.transomShieldKitSerialStringField;
            }
            set
            {
                this.transomShieldKitSerialStringField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string vehicleStockString
        {
            get
            {
                return this.vehicleStockStringField;
            }
            set
            {
                this.vehicleStockStringField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public measureDto wetWeightMeasure
        {
            get
            {
                return this.wetWeightMeasureField;
            }
            set
            {
                this.wetWeightMeasureField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string vDriveSerialString
        {
            get
            {
                return this.vDriveSerialStringField;
            }
            set
            {
                this.vDriveSerialStringField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://cnh.capgemini.com/jobcard-dms/wsdl")]
    public class measureDto
    {

        private string qualifierCodeField;

        private string unitCodeField;

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string qualifierCode
        {
            get
            {
                return this.qualifierCodeField;
            }
            set
            {
                this.qualifierCodeField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string unitCode
        {
            get
            {
                return this.unitCodeField;
            }
            set
            {
                this.unitCodeField = value;
            }
        }
    }
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://cnh.capgemini.com/jobcard-dms/wsdl")]
    public class measurementDto
    {

        private measureDto electricityMeasureField;

        private string locationIDField;

        private string[] locationNameField;

        private measureDto mechanicalEnergyMeasureField;

        private measureDto pressureMeasureField;

        private measureDto speedMeasureField;

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public measureDto electricityMeasure
        {
            get
            {
                return this.electricityMeasureField;
            }
            set
            {
                this.electricityMeasureField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string locationID
        {
            get
            {
                return this.locationIDField;
            }
            set
            {
                this.locationIDField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("locationName", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public string[] locationName
        {
            get
            {
                return this.locationNameField;
            }
            set
            {
                this.locationNameField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public measureDto mechanicalEnergyMeasure
        {
            get
            {
                return this.mechanicalEnergyMeasureField;
            }
            set
            {
                this.mechanicalEnergyMeasureField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public measureDto pressureMeasure
        {
            get
            {
                return this.pressureMeasureField;
            }
            set
            {
                this.pressureMeasureField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public measureDto speedMeasure
        {
            get
            {
                return this.speedMeasureField;
            }
            set
            {
                this.speedMeasureField = value;
            }
        }
    }
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://cnh.capgemini.com/jobcard-dms/wsdl")]
    public class engineDimensionsDto
    {

        private measureDto engineDepthMeasureField;

        private string engineDimensionDescriptionField;

        private measureDto engineHeightMeasureField;

        private measureDto engineWidthMeasureField;

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public measureDto engineDepthMeasure
        {
            get
            {
                return this.engineDepthMeasureField;
            }
            set
            {
                this.engineDepthMeasureField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string engineDimensionDescription
        {
            get
            {
                return this.engineDimensionDescriptionField;
            }
            set
            {
                this.engineDimensionDescriptionField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public measureDto engineHeightMeasure
        {
            get
            {
                return this.engineHeightMeasureField;
            }
            set
            {
                this.engineHeightMeasureField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public measureDto engineWidthMeasure
        {
            get
            {
                return this.engineWidthMeasureField;
            }
            set
            {
                this.engineWidthMeasureField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://cnh.capgemini.com/jobcard-dms/wsdl")]
    public class gearRatioGroupDto
    {

        private string gearRatioField;

        private string gearRatioDescriptionField;

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string gearRatio
        {
            get
            {
                return this.gearRatioField;
            }
            set
            {
                this.gearRatioField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string gearRatioDescription
        {
            get
            {
                return this.gearRatioDescriptionField;
            }
            set
            {
                this.gearRatioDescriptionField = value;
            }
        }
    }
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://cnh.capgemini.com/jobcard-dms/wsdl")]
    public class inspectionDatesDto
    {

        private System.DateTime inspectionDateField;

        private bool inspectionDateFieldSpecified;

        private string inspectionNotesField;

        private string inspectionTypeCodeField;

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

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string inspectionNotes
        {
            get
            {
                return this.inspectionNotesField;
            }
            set
            {
                this.inspectionNotesField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string inspectionTypeCode
        {
            get
            {
                return this.inspectionTypeCodeField;
            }
            set
            {
                this.inspectionTypeCodeField = value;
            }
        }


    }
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://cnh.capgemini.com/jobcard-dms/wsdl")]
    public class contactDto
    {

        private string contactMethodTypeCodeField;

        private string departmentNameField;

        private string idField;

        private string jobTitleField;

        private string personNameField;

        private communicationDto[] telephoneCommunicationField;

        private string typeCodeField;

        private communicationDto[] uriCommunicationField;

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string contactMethodTypeCode
        {
            get
            {
                return this.contactMethodTypeCodeField;
            }
            set
            {
                this.contactMethodTypeCodeField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string departmentName
        {
            get
            {
                return this.departmentNameField;
            }
            set
            {
                this.departmentNameField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string id
        {
            get
            {
                return this.idField;
            }
            set
            {
                this.idField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string jobTitle
        {
            get
            {
                return this.jobTitleField;
            }
            set
            {
                this.jobTitleField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string personName
        {
            get
            {
                return this.personNameField;
            }
            set
            {
                this.personNameField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("telephoneCommunication", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public communicationDto[] telephoneCommunication
        {
            get
            {
                return this.telephoneCommunicationField;
            }
            set
            {
                this.telephoneCommunicationField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string typeCode
        {
            get
            {
                return this.typeCodeField;
            }
            set
            {
                this.typeCodeField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("uriCommunication", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public communicationDto[] uriCommunication
        {
            get
            {
                return this.uriCommunicationField;
            }
            set
            {
                this.uriCommunicationField = value;
            }
        }
    }
}
