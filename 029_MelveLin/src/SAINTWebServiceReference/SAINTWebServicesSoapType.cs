namespace SAINTWebServiceReference {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://192.168.1.4/ws/Services.svc?wsdl", ConfigurationName="SAINTWebServiceReference.SAINTWebServicesSoapType")]
    public interface SAINTWebServicesSoapType {
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SAINTWebServiceReference.SetGOPDealerResponse> SetGOPDealerAsync(SAINTWebServiceReference.SetGOPDealerRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<SAINTWebServiceReference.GetGOPResponse> GetGOPAsync(SAINTWebServiceReference.GetGOPRequest request);
    }
}
