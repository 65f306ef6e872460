namespace VerifyWorkShopInvoice {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="ClaimRecReq", Namespace="http://xmlns.ixrano.com/BR/BS/v1")]
    public class ClaimRecReq {
        private string SaveField;

        private System.Nullable<int> DealerCodeField;

        private System.Nullable<int> ClaimNumberField;

        private System.Nullable<int> ClaimYearField;

        private System.Nullable<int> FailureNumberField;

        private string DealerRefNumberField;

        private string ReconsiderationIdField;

        private string ModuleCommonVersionIdField;

        private string PlanCommonCodeField;

        private System.Nullable<int> ChassiNumberField;

        private System.Nullable<int> EngineNumberField;

        private System.Nullable<int> ProductTypeField;

        private System.Nullable<int> WorkOrderField;

        private System.Nullable<int> DamageCausingPartField;

        private string FaultCodeField;

        private System.Nullable<int> MainGroupField;

        private System.Nullable<int> SubGroupField;

        private System.Nullable<int> NatureCodeField;

        private string DeliveryCodeIdField;

        private string ExportVehicleIdField;

        private System.Nullable<System.DateTime> RegistrationDateField;

        private System.Nullable<System.DateTime> InvoiceDateField;

        private System.Nullable<System.DateTime> DeliveryDateField;

        private string MileageIdField;

        private System.Nullable<System.DateTime> RepairDateField;

        private System.Nullable<int> RepairMileageField;

        private System.Nullable<System.DateTime> PreviousRepairDateField;

        private System.Nullable<int> PreviousMileageField;

        private System.Nullable<int> PickUpMileageField;

        private System.Nullable<int> RoadRideMileageField;

        private string IxranoAssistanceCaseField;

        private System.Nullable<int> FieldTestCodeField;

        private System.Nullable<int> CampaignCodeField;

        private string ClaimReasonField;

        private string ModuleTypeCodeField;

        private System.Nullable<int> PlannedMileageField;

        private PartsType[] PartsField;

        private LabourType[] LabourField;

        private LabourUnsType[] LabourUField;

        private SpecialCostType[] SpecialCostField;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string Save {
            get {
                return this.SaveField;
            }
            set {
                this.SaveField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=1)]
        public System.Nullable<int> DealerCode {
            get {
                return this.DealerCodeField;
            }
            set {
                this.DealerCodeField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=2)]
        public System.Nullable<int> ClaimNumber {
            get {
                return this.ClaimNumberField;
            }
            set {
                this.ClaimNumberField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=3)]
        public System.Nullable<int> ClaimYear {
            get {
                return this.ClaimYearField;
            }
            set {
                this.ClaimYearField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=4)]
        public System.Nullable<int> FailureNumber {
            get {
                return this.FailureNumberField;
            }
            set {
                this.FailureNumberField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=5)]
        public string DealerRefNumber {
            get {
                return this.DealerRefNumberField;
            }
            set {
                this.DealerRefNumberField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=6)]
        public string ReconsiderationId {
            get {
                return this.ReconsiderationIdField;
            }
            set {
                this.ReconsiderationIdField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=7)]
        public string ModuleCommonVersionId {
            get {
                return this.ModuleCommonVersionIdField;
            }
            set {
                this.ModuleCommonVersionIdField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=8)]
        public string PlanCommonCode {
            get {
                return this.PlanCommonCodeField;
            }
            set {
                this.PlanCommonCodeField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=9)]
        public System.Nullable<int> ChassiNumber {
            get {
                return this.ChassiNumberField;
            }
            set {
                this.ChassiNumberField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=10)]
        public System.Nullable<int> EngineNumber {
            get {
                return this.EngineNumberField;
            }
            set {
                this.EngineNumberField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=11)]
        public System.Nullable<int> ProductType {
            get {
                return this.ProductTypeField;
            }
            set {
                this.ProductTypeField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=12)]
        public System.Nullable<int> WorkOrder {
            get {
                return this.WorkOrderField;
            }
            set {
                this.WorkOrderField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=13)]
        public System.Nullable<int> DamageCausingPart {
            get {
                return this.DamageCausingPartField;
            }
            set {
                this.DamageCausingPartField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=14)]
        public string FaultCode {
            get {
                return this.FaultCodeField;
            }
            set {
                this.FaultCodeField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=15)]
        public System.Nullable<int> MainGroup {
            get {
                return this.MainGroupField;
            }
            set {
                this.MainGroupField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=16)]
        public System.Nullable<int> SubGroup {
            get {
                return this.SubGroupField;
            }
            set {
                this.SubGroupField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=17)]
        public System.Nullable<int> NatureCode {
            get {
                return this.NatureCodeField;
            }
            set {
                this.NatureCodeField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=18)]
        public string DeliveryCodeId {
            get {
                return this.DeliveryCodeIdField;
            }
            set {
                this.DeliveryCodeIdField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=19)]
        public string ExportVehicleId {
            get {
                return this.ExportVehicleIdField;
            }
            set {
                this.ExportVehicleIdField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=20)]
        public System.Nullable<System.DateTime> RegistrationDate {
            get {
                return this.RegistrationDateField;
            }
            set {
                this.RegistrationDateField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=21)]
        public System.Nullable<System.DateTime> InvoiceDate {
            get {
                return this.InvoiceDateField;
            }
            set {
                this.InvoiceDateField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=22)]
        public System.Nullable<System.DateTime> DeliveryDate {
            get {
                return this.DeliveryDateField;
            }
            set {
                this.DeliveryDateField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=23)]
        public string MileageId {
            get {
                return this.MileageIdField;
            }
            set {
                this.MileageIdField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=24)]
        public System.Nullable<System.DateTime> RepairDate {
            get {
                return this.RepairDateField;
            }
            set {
                this.RepairDateField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=25)]
        public System.Nullable<int> RepairMileage {
            get {
                return this.RepairMileageField;
            }
            set {
                this.RepairMileageField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=26)]
        public System.Nullable<System.DateTime> PreviousRepairDate {
            get {
                return this.PreviousRepairDateField;
            }
            set {
                this.PreviousRepairDateField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=27)]
        public System.Nullable<int> PreviousMileage {
            get {
                return this.PreviousMileageField;
            }
            set {
                this.PreviousMileageField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=28)]
        public System.Nullable<int> PickUpMileage {
            get {
                return this.PickUpMileageField;
            }
            set {
                this.PickUpMileageField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=29)]
        public System.Nullable<int> RoadRideMileage {
            get {
                return this.RoadRideMileageField;
            }
            set {
                this.RoadRideMileageField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=30)]
        public string IxranoAssistanceCase {
            get {
                return this.IxranoAssistanceCaseField;
            }
            set {
                this.IxranoAssistanceCaseField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=31)]
        public System.Nullable<int> FieldTestCode {
            get {
                return this.FieldTestCodeField;
            }
            set {
                this.FieldTestCodeField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=32)]
        public System.Nullable<int> CampaignCode {
            get {
                return this.CampaignCodeField;
            }
            set {
                this.CampaignCodeField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=33)]
        public string ClaimReason {
            get {
                return this.ClaimReasonField;
            }
            set {
                this.ClaimReasonField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=34)]
        public string ModuleTypeCode {
            get {
                return this.ModuleTypeCodeField;
            }
            set {
                this.ModuleTypeCodeField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=35)]
        public System.Nullable<int> PlannedMileage {
            get {
                return this.PlannedMileageField;
            }
            set {
                this.PlannedMileageField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=36)]
        public PartsType[] Parts {
            get {
                return this.PartsField;
            }
            set {
                this.PartsField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=37)]
        public LabourType[] Labour {
            get {
                return this.LabourField;
            }
            set {
                this.LabourField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=38)]
        public LabourUnsType[] LabourU {
            get {
                return this.LabourUField;
            }
            set {
                this.LabourUField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=39)]
        public SpecialCostType[] SpecialCost {
            get {
                return this.SpecialCostField;
            }
            set {
                this.SpecialCostField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="PartsType", Namespace="http://xmlns.ixrano.com/BR/BS/v1")]
    public class PartsType {
        private string PartNumberField;

        private System.Nullable<int> QuantityField;

        private string ExternalRowIdField;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string PartNumber {
            get {
                return this.PartNumberField;
            }
            set {
                this.PartNumberField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public System.Nullable<int> Quantity {
            get {
                return this.QuantityField;
            }
            set {
                this.QuantityField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string ExternalRowId {
            get {
                return this.ExternalRowIdField;
            }
            set {
                this.ExternalRowIdField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="LabourType", Namespace="http://xmlns.ixrano.com/BR/BS/v1")]
    public class LabourType {
        private System.Nullable<int> OperationCodeField;

        private decimal NoOfHoursField;

        private System.Nullable<int> QuantityField;

        private string ExternalRowIdField;

        private string DescriptionField;

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public System.Nullable<int> OperationCode {
            get {
                return this.OperationCodeField;
            }
            set {
                this.OperationCodeField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=1)]
        public decimal NoOfHours {
            get {
                return this.NoOfHoursField;
            }
            set {
                this.NoOfHoursField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=2)]
        public System.Nullable<int> Quantity {
            get {
                return this.QuantityField;
            }
            set {
                this.QuantityField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string ExternalRowId {
            get {
                return this.ExternalRowIdField;
            }
            set {
                this.ExternalRowIdField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=4)]
        public string Description {
            get {
                return this.DescriptionField;
            }
            set {
                this.DescriptionField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="LabourUnsType", Namespace="http://xmlns.ixrano.com/BR/BS/v1")]
    public class LabourUnsType {
        private string DescriptionField;

        private System.Nullable<decimal> NoOfHoursField;

        private string CodeDescriptionField;

        private string ExternalRowIdField;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string Description {
            get {
                return this.DescriptionField;
            }
            set {
                this.DescriptionField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public System.Nullable<decimal> NoOfHours {
            get {
                return this.NoOfHoursField;
            }
            set {
                this.NoOfHoursField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string CodeDescription {
            get {
                return this.CodeDescriptionField;
            }
            set {
                this.CodeDescriptionField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string ExternalRowId {
            get {
                return this.ExternalRowIdField;
            }
            set {
                this.ExternalRowIdField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="SpecialCostType", Namespace="http://xmlns.ixrano.com/BR/BS/v1")]
    public class SpecialCostType {
        private string DescriptionField;

        private System.Nullable<decimal> CostAmountField;

        private string TypeSpcField;

        private string CodeDescriptionField;

        private string ExternalRowIdField;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string Description {
            get {
                return this.DescriptionField;
            }
            set {
                this.DescriptionField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=1)]
        public System.Nullable<decimal> CostAmount {
            get {
                return this.CostAmountField;
            }
            set {
                this.CostAmountField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string TypeSpc {
            get {
                return this.TypeSpcField;
            }
            set {
                this.TypeSpcField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string CodeDescription {
            get {
                return this.CodeDescriptionField;
            }
            set {
                this.CodeDescriptionField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=4)]
        public string ExternalRowId {
            get {
                return this.ExternalRowIdField;
            }
            set {
                this.ExternalRowIdField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="ClaimRecRes", Namespace="http://xmlns.ixrano.com/BR/BS/v1")]
    public class ClaimRecRes {
        private int DealerCodeField;

        private System.Nullable<int> ClaimNumberField;

        private System.Nullable<int> ClaimYearField;

        private System.Nullable<int> FailureNumberField;

        private string DealerRefNumberField;

        private string ModuleCommonVersionIdField;

        private string PlanCommonCodeField;

        private System.Nullable<int> ResultCodeField;

        private FaultDescription[] FaultDescriptionField;

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public int DealerCode {
            get {
                return this.DealerCodeField;
            }
            set {
                this.DealerCodeField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=1)]
        public System.Nullable<int> ClaimNumber {
            get {
                return this.ClaimNumberField;
            }
            set {
                this.ClaimNumberField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=2)]
        public System.Nullable<int> ClaimYear {
            get {
                return this.ClaimYearField;
            }
            set {
                this.ClaimYearField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=3)]
        public System.Nullable<int> FailureNumber {
            get {
                return this.FailureNumberField;
            }
            set {
                this.FailureNumberField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=4)]
        public string DealerRefNumber {
            get {
                return this.DealerRefNumberField;
            }
            set {
                this.DealerRefNumberField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=5)]
        public string ModuleCommonVersionId {
            get {
                return this.ModuleCommonVersionIdField;
            }
            set {
                this.ModuleCommonVersionIdField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=6)]
        public string PlanCommonCode {
            get {
                return this.PlanCommonCodeField;
            }
            set {
                this.PlanCommonCodeField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true, Order=7)]
        public System.Nullable<int> ResultCode {
            get {
                return this.ResultCodeField;
            }
            set {
                this.ResultCodeField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=8)]
        public FaultDescription[] FaultDescription {
            get {
                return this.FaultDescriptionField;
            }
            set {
                this.FaultDescriptionField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="FaultDescription", Namespace="http://xmlns.ixrano.com/BR/BS/v1")]
    public class FaultDescription {
        private System.DateTime FaultDateField;

        private string FaultSourceField;

        private string FaultColumnField;

        private string FaultValueField;

        private string FaultMessageField;

        private string ExternalRowIdField;

        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public System.DateTime FaultDate {
            get {
                return this.FaultDateField;
            }
            set {
                this.FaultDateField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string FaultSource {
            get {
                return this.FaultSourceField;
            }
            set {
                this.FaultSourceField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string FaultColumn {
            get {
                return this.FaultColumnField;
            }
            set {
                this.FaultColumnField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string FaultValue {
            get {
                return this.FaultValueField;
            }
            set {
                this.FaultValueField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=4)]
        public string FaultMessage {
            get {
                return this.FaultMessageField;
            }
            set {
                this.FaultMessageField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=5)]
        public string ExternalRowId {
            get {
                return this.ExternalRowIdField;
            }
            set {
                this.ExternalRowIdField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="FaultDetails", Namespace="http://xmlns.ixrano.com/BR/BS/v1")]
    public class FaultDetails {
        private string MessageField;

        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false)]
        public string Message {
            get {
                return this.MessageField;
            }
            set {
                this.MessageField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ClaimRequest", WrapperNamespace="http://xmlns.ixrano.com/BR/BS/v1", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public class ClaimRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xmlns.ixrano.com/BR/BS/v1", Order=0)]
        public ClaimRecReq[] ClaimsRecReq;
        
        public ClaimRequest() {
        }
        
        public ClaimRequest(ClaimRecReq[] ClaimsRecReq) {
            this.ClaimsRecReq = ClaimsRecReq;
        }
    }
}
