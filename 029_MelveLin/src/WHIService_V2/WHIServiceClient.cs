namespace WHIService_V2 {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="IxranoFault", Namespace="http://xmlns.ixrano.com/WHIService/fault/v2")]
    public class IxranoFault {
        
        private string ClassNameField;
        
        private string CustomMessageField;
        
        private string ProductNameField;
        
        private string SubProductNameField;
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string ClassName {
            get {
                return this.ClassNameField;
            }
            set {
                this.ClassNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string CustomMessage {
            get {
                return this.CustomMessageField;
            }
            set {
                this.CustomMessageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string ProductName {
            get {
                return this.ProductNameField;
            }
            set {
                this.ProductNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public string SubProductName {
            get {
                return this.SubProductNameField;
            }
            set {
                this.SubProductNameField = value;
            }
        }
    }
    
    // Fault details of IWHIService that were missing from this generated file; no caller reads their members.
    [System.Runtime.Serialization.DataContractAttribute(Name="AddMaintenanceOrderFault", Namespace="http://xmlns.ixrano.com/WHIService/fault/v2")]
    public class AddMaintenanceOrderFault {
    }
    
    [System.Runtime.Serialization.DataContractAttribute(Name="ValidationFault", Namespace="http://xmlns.ixrano.com/WHIService/fault/v2")]
    public class ValidationFault {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="AddMaintenanceOrderRequest", WrapperNamespace="http://xmlns.ixrano.com/WHIService/v2", IsWrapped=true)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public class AddMaintenanceOrderRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xmlns.ixrano.com/WHIService/v2", Order=0)]
        public MaintenanceOrder[] MaintenanceOrders;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xmlns.ixrano.com/WHIService/v2", Order=1)]
        public string Username;
        
        public AddMaintenanceOrderRequest() {
        }
        
        public AddMaintenanceOrderRequest(MaintenanceOrder[] MaintenanceOrders, string Username) {
            this.MaintenanceOrders = MaintenanceOrders;
            this.Username = Username;
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public class AddMaintenanceOrderResponse {
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class WHIServiceClient : System.ServiceModel.ClientBase<IWHIService>, IWHIService {
        
        public enum EndpointConfiguration {
            
            WHIServiceEndPoint,
        }

        public WHIServiceClient() : 
                base(WHIServiceClient.GetDefaultBinding(), WHIServiceClient.GetDefaultEndpointAddress()) {
            this.Endpoint.Name = EndpointConfiguration.WHIServiceEndPoint.ToString();
        }

        public WHIServiceClient(EndpointConfiguration endpointConfiguration) : 
                base(WHIServiceClient.GetBindingForEndpoint(endpointConfiguration), WHIServiceClient.GetEndpointAddress(endpointConfiguration)) {
            this.Endpoint.Name = endpointConfiguration.ToString();
        }

        public WHIServiceClient(EndpointConfiguration endpointConfiguration, string remoteAddress) : 
                base(WHIServiceClient.GetBindingForEndpoint(endpointConfiguration), new System.ServiceModel.EndpointAddress(remoteAddress)) {
            this.Endpoint.Name = endpointConfiguration.ToString();
        }

        public WHIServiceClient(EndpointConfiguration endpointConfiguration, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(WHIServiceClient.GetBindingForEndpoint(endpointConfiguration), remoteAddress) {
            this.Endpoint.Name = endpointConfiguration.ToString();
        }
        
        public WHIServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<WHIService_V2.AddMaintenanceOrderResponse> WHIService_V2.IWHIService.AddMaintenanceOrderAsync(WHIService_V2.AddMaintenanceOrderRequest request) {
            return base.Channel.AddMaintenanceOrderAsync(request);
        }
        
        public System.Threading.Tasks.Task<WHIService_V2.AddMaintenanceOrderResponse> AddMaintenanceOrderAsync(WHIService_V2.MaintenanceOrder[] MaintenanceOrders, string Username) {
            WHIService_V2.AddMaintenanceOrderRequest inValue = new WHIService_V2.AddMaintenanceOrderRequest();
            inValue.MaintenanceOrders = MaintenanceOrders;
            inValue.Username = Username;
            return ((WHIService_V2.IWHIService)(this)).AddMaintenanceOrderAsync(inValue);
        }
        
        public System.Threading.Tasks.Task<WHIService_V2.MaintenanceOrder[]> GetMaintenanceOrdersByChassisNumberAsync(string chassisNumber, string licenceNumber, string username, WHIService_V2.TargetLanguages targetLanguage) {
            return base.Channel.GetMaintenanceOrdersByChassisNumberAsync(chassisNumber, licenceNumber, username, targetLanguage);
        }
        
        public virtual System.Threading.Tasks.Task OpenAsync() {
            return System.Threading.Tasks.Task.Factory.FromAsync(((System.ServiceModel.ICommunicationObject)(this)).BeginOpen(null, null), new System.Action<System.IAsyncResult>(((System.ServiceModel.ICommunicationObject)(this)).EndOpen));
        }
        
        public virtual System.Threading.Tasks.Task CloseAsync() {
            return System.Threading.Tasks.Task.Factory.FromAsync(((System.ServiceModel.ICommunicationObject)(this)).BeginClose(null, null), new System.Action<System.IAsyncResult>(((System.ServiceModel.ICommunicationObject)(this)).EndClose));
        }
        
        private static System.ServiceModel.Channels.Binding GetBindingForEndpoint(EndpointConfiguration endpointConfiguration) {
            if ((endpointConfiguration == EndpointConfiguration.WHIServiceEndPoint)) {
                System.ServiceModel.BasicHttpBinding result = new System.ServiceModel.BasicHttpBinding();
                result.MaxBufferSize = int.MaxValue;
                result.ReaderQuotas = System.Xml.XmlDictionaryReaderQuotas.Max;
                result.MaxReceivedMessageSize = 2147483647;
                result.AllowCookies = true;
                result.Security.Mode = System.ServiceModel.BasicHttpSecurityMode.TransportWithMessageCredential;
                return result;
            }
            throw new System.InvalidOperationException(string.Format("Could not find endpoint with name \'{0}\'.", endpointConfiguration));
        }
        
        private static System.ServiceModel.EndpointAddress GetEndpointAddress(EndpointConfiguration endpointConfiguration) {
            if ((endpointConfiguration == EndpointConfiguration.WHIServiceEndPoint)) {
                return new System.ServiceModel.EndpointAddress("https://localhost/V2/WHIService.svc");
            }
            throw new System.InvalidOperationException(string.Format("Could not find endpoint with name \'{0}\'.", endpointConfiguration));
        }
        
        private static System.ServiceModel.Channels.Binding GetDefaultBinding() {
            return WHIServiceClient.GetBindingForEndpoint(EndpointConfiguration.WHIServiceEndPoint);
        }
        
        private static System.ServiceModel.EndpointAddress GetDefaultEndpointAddress() {
            return WHIServiceClient.GetEndpointAddress(EndpointConfiguration.WHIServiceEndPoint);
        }
    }
}
