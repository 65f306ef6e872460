namespace WHIService_V2 {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Runtime.Serialization.DataContractAttribute(Name="FaultTypes", Namespace="http://xmlns.ixrano.com/WHIService/fault/v2")]
    public enum FaultTypes : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        IxranoFault = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DuplicateOrderFault = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        MaintenanceOrderFormatFault = 2,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Runtime.Serialization.DataContractAttribute(Name="HourRecordingUnits", Namespace="http://xmlns.ixrano.com/WHIService/v2")]
    public enum HourRecordingUnits : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Seconds = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Minutes = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Hours = 2,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://xmlns.ixrano.com/WHIService/v2", ConfigurationName="WHIService_V2.IWHIService")]
    public interface IWHIService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://xmlns.ixrano.com/WHIService/v2/IWHIService/AddMaintenanceOrder", ReplyAction="http://xmlns.ixrano.com/WHIService/v2/IWHIService/AddMaintenanceOrderResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(WHIService_V2.AddMaintenanceOrderFault), Action="http://xmlns.ixrano.com/WHIService/v2/IWHIService/AddMaintenanceOrderAddMaintenanceOrder" +
            "Fault", Name="AddMaintenanceOrderFault", Namespace="http://xmlns.ixrano.com/WHIService/fault/v2")]
        [System.ServiceModel.FaultContractAttribute(typeof(WHIService_V2.ValidationFault), Action="http://xmlns.ixrano.com/WHIService/v2/IWHIService/AddMaintenanceOrderEntLibValidation" +
            "Fault", Name="EntLibValidationFault", Namespace="http://xmlns.ixrano.com/WHIService/fault/v2")]
        System.Threading.Tasks.Task<WHIService_V2.AddMaintenanceOrderResponse> AddMaintenanceOrderAsync(WHIService_V2.AddMaintenanceOrderRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://xmlns.ixrano.com/WHIService/v2/IWHIService/GetMaintenanceOrdersByChassisNumber", ReplyAction="http://xmlns.ixrano.com/WHIService/v2/IWHIService/GetMaintenanceOrdersByChassisNumberRespo" +
            "nse")]
        [System.ServiceModel.FaultContractAttribute(typeof(WHIService_V2.ValidationFault), Action="http://xmlns.ixrano.com/WHIService/v2/IWHIService/GetMaintenanceOrdersByChassisNumb" +
            "erEntLibValidationFault", Name="EntLibValidationFault", Namespace="http://xmlns.ixrano.com/WHIService/fault/v2")]
        [System.ServiceModel.FaultContractAttribute(typeof(WHIService_V2.IxranoFault), Action="http://xmlns.ixrano.com/WHIService/v2/IWHIService/GetMaintenanceOrdersByChassisNumberSca" +
            "niaFault", Name="IxranoFault", Namespace="http://xmlns.ixrano.com/WHIService/fault/v2")]
        System.Threading.Tasks.Task<WHIService_V2.MaintenanceOrder[]> GetMaintenanceOrdersByChassisNumberAsync(string chassisNumber, string licenceNumber, string username, WHIService_V2.TargetLanguages targetLanguage);
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Runtime.Serialization.DataContractAttribute(Name="MaintenanceOrderStatuses", Namespace="http://xmlns.ixrano.com/WHIService/v2")]
    public enum MaintenanceOrderStatuses : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Open = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Closed = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Cancelled = 2,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Runtime.Serialization.DataContractAttribute(Name="MeterRecordingUnits", Namespace="http://xmlns.ixrano.com/WHIService/v2")]
    public enum MeterRecordingUnits : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Kilometers = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Miles = 1,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Runtime.Serialization.DataContractAttribute(Name="PartTypes", Namespace="http://xmlns.ixrano.com/WHIService/v2")]
    public enum PartTypes : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SC = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LC = 1,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ProductTypes", Namespace="http://xmlns.ixrano.com/WHIService/v2")]
    public enum ProductTypes : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Truck = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Bus = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Engine = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Trailer = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Follower = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Car = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Other = 6,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Runtime.Serialization.DataContractAttribute(Name="TargetLanguages", Namespace="http://xmlns.ixrano.com/WHIService/v2")]
    public enum TargetLanguages : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NoTranslation = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        English = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Spanish = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        French = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        German = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Swedish = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Italian = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Portuguese = 7,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Dutch = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Russian = 9,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Greek = 10,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Chinese = 11,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Japanese = 12,
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Runtime.Serialization.DataContractAttribute(Name="TimeQuantityUnits", Namespace="http://xmlns.ixrano.com/WHIService/v2")]
    public enum TimeQuantityUnits : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Minutes = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SixMinutes = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Hours = 2,
    }
}
