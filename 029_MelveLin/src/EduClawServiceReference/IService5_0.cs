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
}
