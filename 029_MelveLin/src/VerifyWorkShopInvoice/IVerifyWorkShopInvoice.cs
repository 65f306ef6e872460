namespace VerifyWorkShopInvoice {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://xmlns.ixrano.com/BR/BS/v1", ConfigurationName="VerifyWorkShopInvoice.IVerifyWorkShopInvoice")]
    public interface IVerifyWorkShopInvoice {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://xmlns.ixrano.com/BR/BS/v1/IVerifyWorkShopInvoice/ClaimVerify", ReplyAction="http://xmlns.ixrano.com/BR/BS/v1/IVerifyWorkShopInvoice/ClaimVerifyResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(VerifyWorkShopInvoice.FaultDetails), Action="http://xmlns.ixrano.com/BR/BS/v1/IVerifyWorkShopInvoice/ClaimVerifyFaultDetailsFault", Name="FaultDetails")]
        System.Threading.Tasks.Task<VerifyWorkShopInvoice.ClaimResponse> ClaimVerifyAsync(VerifyWorkShopInvoice.ClaimRequest request);
    }
}
