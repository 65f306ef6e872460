namespace EduClawServiceReference {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="EduClawServiceReference.IService5_0")]
    public interface IService5_0 {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService5_0/ChangePassword", ReplyAction="http://tempuri.org/IService5_0/ChangePasswordResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EduClawServiceReference.errorElement), Action="http://tempuri.org/IService5_0/ChangePassworderrorElementFault", Name="errorElement", Namespace="http://www.claw.ixrano.com/clawapi")]
        EduClawServiceReference.ChangePasswordResponse ChangePassword(EduClawServiceReference.ChangePasswordRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService5_0/ChangePassword", ReplyAction="http://tempuri.org/IService5_0/ChangePasswordResponse")]
        System.Threading.Tasks.Task<EduClawServiceReference.ChangePasswordResponse> ChangePasswordAsync(EduClawServiceReference.ChangePasswordRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService5_0/GetCampaignDetails", ReplyAction="http://tempuri.org/IService5_0/GetCampaignDetailsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EduClawServiceReference.errorElement), Action="http://tempuri.org/IService5_0/GetCampaignDetailserrorElementFault", Name="errorElement", Namespace="http://www.claw.ixrano.com/clawapi")]
        EduClawServiceReference.GetCampaignDetailsResponse GetCampaignDetails(EduClawServiceReference.GetCampaignDetailsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService5_0/GetCampaignDetails", ReplyAction="http://tempuri.org/IService5_0/GetCampaignDetailsResponse")]
        System.Threading.Tasks.Task<EduClawServiceReference.GetCampaignDetailsResponse> GetCampaignDetailsAsync(EduClawServiceReference.GetCampaignDetailsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService5_0/GetClaimData", ReplyAction="http://tempuri.org/IService5_0/GetClaimDataResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EduClawServiceReference.errorElement), Action="http://tempuri.org/IService5_0/GetClaimDataerrorElementFault", Name="errorElement", Namespace="http://www.claw.ixrano.com/clawapi")]
        EduClawServiceReference.GetClaimDataResponse GetClaimData(EduClawServiceReference.GetClaimDataRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService5_0/GetClaimData", ReplyAction="http://tempuri.org/IService5_0/GetClaimDataResponse")]
        System.Threading.Tasks.Task<EduClawServiceReference.GetClaimDataResponse> GetClaimDataAsync(EduClawServiceReference.GetClaimDataRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService5_0/GetSSOToken", ReplyAction="http://tempuri.org/IService5_0/GetSSOTokenResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EduClawServiceReference.errorElement), Action="http://tempuri.org/IService5_0/GetSSOTokenerrorElementFault", Name="errorElement", Namespace="http://www.claw.ixrano.com/clawapi")]
        EduClawServiceReference.GetSSOTokenResponse GetSSOToken(EduClawServiceReference.GetSSOTokenRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService5_0/GetSSOToken", ReplyAction="http://tempuri.org/IService5_0/GetSSOTokenResponse")]
        System.Threading.Tasks.Task<EduClawServiceReference.GetSSOTokenResponse> GetSSOTokenAsync(EduClawServiceReference.GetSSOTokenRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService5_0/IsAlive", ReplyAction="http://tempuri.org/IService5_0/IsAliveResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EduClawServiceReference.errorElement), Action="http://tempuri.org/IService5_0/IsAliveerrorElementFault", Name="errorElement", Namespace="http://www.claw.ixrano.com/clawapi")]
        EduClawServiceReference.IsAliveResponse IsAlive(EduClawServiceReference.IsAliveRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService5_0/IsAlive", ReplyAction="http://tempuri.org/IService5_0/IsAliveResponse")]
        System.Threading.Tasks.Task<EduClawServiceReference.IsAliveResponse> IsAliveAsync(EduClawServiceReference.IsAliveRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService5_0/SaveClaimData", ReplyAction="http://tempuri.org/IService5_0/SaveClaimDataResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(EduClawServiceReference.errorElement), Action="http://tempuri.org/IService5_0/SaveClaimDataerrorElementFault", Name="errorElement", Namespace="http://www.claw.ixrano.com/clawapi")]
        EduClawServiceReference.SaveClaimDataResponse SaveClaimData(EduClawServiceReference.SaveClaimDataRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IService5_0/SaveClaimData", ReplyAction="http://tempuri.org/IService5_0/SaveClaimDataResponse")]
        System.Threading.Tasks.Task<EduClawServiceReference.SaveClaimDataResponse> SaveClaimDataAsync(EduClawServiceReference.SaveClaimDataRequest request);
    }

    // Client written from its callers (the Scania CLAW services), as the generated one is not in the repository;
    // the message contracts it carries are in ClawMessageContracts.cs. The service is a host that isn't here:
    // the address comes from the constructor, or for the parameterless constructor from the environment
    // variable EDUCLAW_ENDPOINT (or Service5_0Client.DefaultEndpointAddress when set).
    public class Service5_0Client : System.ServiceModel.ClientBase<IService5_0>, IService5_0
    {
        /// <summary>Set by the host to give the parameterless constructor its address.</summary>
        public static string DefaultEndpointAddress { get; set; }

        public Service5_0Client()
            : base(CreateBinding(DefaultAddress()), new System.ServiceModel.EndpointAddress(DefaultAddress())) { }

        public Service5_0Client(string remoteAddress)
            : base(CreateBinding(remoteAddress), new System.ServiceModel.EndpointAddress(remoteAddress)) { }

        public Service5_0Client(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress)
            : base(binding, remoteAddress) { }

        public ChangePasswordResponse ChangePassword(ChangePasswordRequest request) => Channel.ChangePassword(request);

        public System.Threading.Tasks.Task<ChangePasswordResponse> ChangePasswordAsync(ChangePasswordRequest request) => Channel.ChangePasswordAsync(request);

        public GetCampaignDetailsResponse GetCampaignDetails(GetCampaignDetailsRequest request) => Channel.GetCampaignDetails(request);

        public System.Threading.Tasks.Task<GetCampaignDetailsResponse> GetCampaignDetailsAsync(GetCampaignDetailsRequest request) => Channel.GetCampaignDetailsAsync(request);

        public GetClaimDataResponse GetClaimData(GetClaimDataRequest request) => Channel.GetClaimData(request);

        public System.Threading.Tasks.Task<GetClaimDataResponse> GetClaimDataAsync(GetClaimDataRequest request) => Channel.GetClaimDataAsync(request);

        public GetSSOTokenResponse GetSSOToken(GetSSOTokenRequest request) => Channel.GetSSOToken(request);

        public System.Threading.Tasks.Task<GetSSOTokenResponse> GetSSOTokenAsync(GetSSOTokenRequest request) => Channel.GetSSOTokenAsync(request);

        public IsAliveResponse IsAlive(IsAliveRequest request) => Channel.IsAlive(request);

        public System.Threading.Tasks.Task<IsAliveResponse> IsAliveAsync(IsAliveRequest request) => Channel.IsAliveAsync(request);

        public SaveClaimDataResponse SaveClaimData(SaveClaimDataRequest request) => Channel.SaveClaimData(request);

        public System.Threading.Tasks.Task<SaveClaimDataResponse> SaveClaimDataAsync(SaveClaimDataRequest request) => Channel.SaveClaimDataAsync(request);

        private static string DefaultAddress()
        {
            string address = DefaultEndpointAddress;
            if (string.IsNullOrWhiteSpace(address)) address = System.Environment.GetEnvironmentVariable("EDUCLAW_ENDPOINT");
            if (string.IsNullOrWhiteSpace(address))
                throw new System.InvalidOperationException("No endpoint for the CLAW service: set EDUCLAW_ENDPOINT or pass the address to the client.");
            return address;
        }

        /// <summary>
        /// SOAP 1.1 over HTTP. The callers set ClientCredentials.UserName: over HTTPS it goes as a WS-Security
        /// username token (PasswordText), as the CLAW requests written by hand in ScaClawCampanhasService do.
        /// </summary>
        private static System.ServiceModel.Channels.Binding CreateBinding(string address)
        {
            bool https = address.StartsWith("https:", System.StringComparison.OrdinalIgnoreCase);
            var binding = new System.ServiceModel.BasicHttpBinding(https ? System.ServiceModel.BasicHttpSecurityMode.TransportWithMessageCredential : System.ServiceModel.BasicHttpSecurityMode.None)
            {
                MaxReceivedMessageSize = int.MaxValue,
                MaxBufferSize = int.MaxValue,
                SendTimeout = System.TimeSpan.FromMinutes(5),
                ReceiveTimeout = System.TimeSpan.FromMinutes(5),
            };
            if (https) binding.Security.Message.ClientCredentialType = System.ServiceModel.BasicHttpMessageCredentialType.UserName;
            return binding;
        }
    }
}
