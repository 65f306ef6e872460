namespace WHIService_V2 {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Runtime.Serialization.DataContractAttribute(Name="MaintenanceOrder", Namespace="http://xmlns.ixrano.com/WHIService/v2")]
    public class MaintenanceOrder : object {
        
        private MaintenanceOrderHeader MaintenanceOrderHeaderField;
        
        private MaintenanceOrderJob[] MaintenanceOrderJobsField;
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public MaintenanceOrderHeader MaintenanceOrderHeader {
            get {
                return this.MaintenanceOrderHeaderField;
            }
            set {
                this.MaintenanceOrderHeaderField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public MaintenanceOrderJob[] MaintenanceOrderJobs {
            get {
                return this.MaintenanceOrderJobsField;
            }
            set {
                this.MaintenanceOrderJobsField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Runtime.Serialization.DataContractAttribute(Name="MaintenanceOrderHeader", Namespace="http://xmlns.ixrano.com/WHIService/v2")]
    public class MaintenanceOrderHeader : object {
        
        private System.Nullable<System.DateTime> ArrivalDateField;
        
        private System.Nullable<System.DateTime> CompletionDateField;
        
        private System.DateTime CreationDateField;
        
        private string DMSMaintenanceOrderIDField;
        
        private string DMSUniqueExtensionFieldField;
        
        private string DocumentIDField;
        
        private Facility FacilityField;
        
        private string FreeTextDescriptionField;
        
        private System.Nullable<int> HourRecordingField;
        
        private System.Nullable<HourRecordingUnits> HourRecordingUnitField;
        
        private Invoice[] InvoicesField;
        
        private ItemMaster ItemMasterField;
        
        private MaintenanceOrderStatuses MaintenanceOrderStatusField;
        
        private System.Nullable<int> MeterRecordingField;
        
        private System.Nullable<MeterRecordingUnits> MeterRecordingUnitField;
        
        private string ParentMaintenanceOrderNoField;
        
        private PartyMaster PartyMasterField;
        
        private System.Nullable<int> IxranoAssistanceCaseField;
        
        private string SendingSystemField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> ArrivalDate {
            get {
                return this.ArrivalDateField;
            }
            set {
                this.ArrivalDateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> CompletionDate {
            get {
                return this.CompletionDateField;
            }
            set {
                this.CompletionDateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public System.DateTime CreationDate {
            get {
                return this.CreationDateField;
            }
            set {
                this.CreationDateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DMSMaintenanceOrderID {
            get {
                return this.DMSMaintenanceOrderIDField;
            }
            set {
                this.DMSMaintenanceOrderIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DMSUniqueExtensionField {
            get {
                return this.DMSUniqueExtensionFieldField;
            }
            set {
                this.DMSUniqueExtensionFieldField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string DocumentID {
            get {
                return this.DocumentIDField;
            }
            set {
                this.DocumentIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public Facility Facility {
            get {
                return this.FacilityField;
            }
            set {
                this.FacilityField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string FreeTextDescription {
            get {
                return this.FreeTextDescriptionField;
            }
            set {
                this.FreeTextDescriptionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> HourRecording {
            get {
                return this.HourRecordingField;
            }
            set {
                this.HourRecordingField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<HourRecordingUnits> HourRecordingUnit {
            get {
                return this.HourRecordingUnitField;
            }
            set {
                this.HourRecordingUnitField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Invoice[] Invoices {
            get {
                return this.InvoicesField;
            }
            set {
                this.InvoicesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ItemMaster ItemMaster {
            get {
                return this.ItemMasterField;
            }
            set {
                this.ItemMasterField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public MaintenanceOrderStatuses MaintenanceOrderStatus {
            get {
                return this.MaintenanceOrderStatusField;
            }
            set {
                this.MaintenanceOrderStatusField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> MeterRecording {
            get {
                return this.MeterRecordingField;
            }
            set {
                this.MeterRecordingField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<MeterRecordingUnits> MeterRecordingUnit {
            get {
                return this.MeterRecordingUnitField;
            }
            set {
                this.MeterRecordingUnitField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ParentMaintenanceOrderNo {
            get {
                return this.ParentMaintenanceOrderNoField;
            }
            set {
                this.ParentMaintenanceOrderNoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public PartyMaster PartyMaster {
            get {
                return this.PartyMasterField;
            }
            set {
                this.PartyMasterField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> IxranoAssistanceCase {
            get {
                return this.IxranoAssistanceCaseField;
            }
            set {
                this.IxranoAssistanceCaseField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string SendingSystem {
            get {
                return this.SendingSystemField;
            }
            set {
                this.SendingSystemField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Runtime.Serialization.DataContractAttribute(Name="MaintenanceOrderJob", Namespace="http://xmlns.ixrano.com/WHIService/v2")]
    public class MaintenanceOrderJob : object {
        
        private string BTICodeDescriptionField;
        
        private string DMSMaintenanceOrderJobIDField;
        
        private string DescriptionField;
        
        private FailureContainer[] FailureContainersField;
        
        private string JobNoField;
        
        private string JobTypeField;
        
        private string JobTypeDescriptionField;
        
        private string MainGroupBTICodeField;
        
        private MaintenanceOrderLine[] MaintenanceOrderLinesField;
        
        private string SubGroupBTICodeField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string BTICodeDescription {
            get {
                return this.BTICodeDescriptionField;
            }
            set {
                this.BTICodeDescriptionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DMSMaintenanceOrderJobID {
            get {
                return this.DMSMaintenanceOrderJobIDField;
            }
            set {
                this.DMSMaintenanceOrderJobIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Description {
            get {
                return this.DescriptionField;
            }
            set {
                this.DescriptionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public FailureContainer[] FailureContainers {
            get {
                return this.FailureContainersField;
            }
            set {
                this.FailureContainersField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string JobNo {
            get {
                return this.JobNoField;
            }
            set {
                this.JobNoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string JobType {
            get {
                return this.JobTypeField;
            }
            set {
                this.JobTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string JobTypeDescription {
            get {
                return this.JobTypeDescriptionField;
            }
            set {
                this.JobTypeDescriptionField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string MainGroupBTICode {
            get {
                return this.MainGroupBTICodeField;
            }
            set {
                this.MainGroupBTICodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public MaintenanceOrderLine[] MaintenanceOrderLines {
            get {
                return this.MaintenanceOrderLinesField;
            }
            set {
                this.MaintenanceOrderLinesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SubGroupBTICode {
            get {
                return this.SubGroupBTICodeField;
            }
            set {
                this.SubGroupBTICodeField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Facility", Namespace="http://xmlns.ixrano.com/WHIService/v2")]
    public class Facility : object {
        
        private string AddressField;
        
        private string CityNameField;
        
        private string IDField;
        
        private string NameField;
        
        private string PostalCodeField;
        
        private string SISIDField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Address {
            get {
                return this.AddressField;
            }
            set {
                this.AddressField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CityName {
            get {
                return this.CityNameField;
            }
            set {
                this.CityNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string ID {
            get {
                return this.IDField;
            }
            set {
                this.IDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name {
            get {
                return this.NameField;
            }
            set {
                this.NameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PostalCode {
            get {
                return this.PostalCodeField;
            }
            set {
                this.PostalCodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SISID {
            get {
                return this.SISIDField;
            }
            set {
                this.SISIDField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ItemMaster", Namespace="http://xmlns.ixrano.com/WHIService/v2")]
    public class ItemMaster : object {
        
        private ItemMasterHeader ItemMasterHeaderField;
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public ItemMasterHeader ItemMasterHeader {
            get {
                return this.ItemMasterHeaderField;
            }
            set {
                this.ItemMasterHeaderField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Runtime.Serialization.DataContractAttribute(Name="PartyMaster", Namespace="http://xmlns.ixrano.com/WHIService/v2")]
    public class PartyMaster : object {
        
        private Location LocationField;
        
        private string NameField;
        
        private PartyIDs PartyIDField;
        
        private int PartyMasterTypeField;
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public Location Location {
            get {
                return this.LocationField;
            }
            set {
                this.LocationField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name {
            get {
                return this.NameField;
            }
            set {
                this.NameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public PartyIDs PartyID {
            get {
                return this.PartyIDField;
            }
            set {
                this.PartyIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public int PartyMasterType {
            get {
                return this.PartyMasterTypeField;
            }
            set {
                this.PartyMasterTypeField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Runtime.Serialization.DataContractAttribute(Name="Invoice", Namespace="http://xmlns.ixrano.com/WHIService/v2")]
    public class Invoice : object {
        
        private string DebitInvoiceNoField;
        
        private System.DateTime InvoiceDateField;
        
        private string InvoiceNoField;
        
        private bool IsCreditOrderField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DebitInvoiceNo {
            get {
                return this.DebitInvoiceNoField;
            }
            set {
                this.DebitInvoiceNoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public System.DateTime InvoiceDate {
            get {
                return this.InvoiceDateField;
            }
            set {
                this.InvoiceDateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string InvoiceNo {
            get {
                return this.InvoiceNoField;
            }
            set {
                this.InvoiceNoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public bool IsCreditOrder {
            get {
                return this.IsCreditOrderField;
            }
            set {
                this.IsCreditOrderField = value;
            }
        }
    }
    
    // The data contracts below were missing from this generated file; they are written from the caller
    // (ScaWhiWebServiceService) with only the members it reads.
    [System.Runtime.Serialization.DataContractAttribute(Name="FailureContainer", Namespace="http://xmlns.ixrano.com/WHIService/v2")]
    public class FailureContainer : object {
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public FaultCausingPart FaultCausingPart { get; set; }
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="FaultCausingPart", Namespace="http://xmlns.ixrano.com/WHIService/v2")]
    public class FaultCausingPart : object {
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string FaultCausingPartNo { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public PartTypes FaultCausingPartType { get; set; }
    }
    
    /// <summary>No caller reads the lines of a job, so no member of the line is kept.</summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="MaintenanceOrderLine", Namespace="http://xmlns.ixrano.com/WHIService/v2")]
    public class MaintenanceOrderLine : object {
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="ItemMasterHeader", Namespace="http://xmlns.ixrano.com/WHIService/v2")]
    public class ItemMasterHeader : object {
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public GovernmentalRegistration GovernmentalRegistration { get; set; }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string VINNo { get; set; }
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="GovernmentalRegistration", Namespace="http://xmlns.ixrano.com/WHIService/v2")]
    public class GovernmentalRegistration : object {
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LicenceNo { get; set; }
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="Location", Namespace="http://xmlns.ixrano.com/WHIService/v2")]
    public class Location : object {
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CountryCode { get; set; }
    }
    
    /// <summary>No caller reads the party IDs, so no member is kept.</summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="PartyIDs", Namespace="http://xmlns.ixrano.com/WHIService/v2")]
    public class PartyIDs : object {
    }
}
