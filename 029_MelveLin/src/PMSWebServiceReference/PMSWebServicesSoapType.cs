namespace PMSWebServiceReference {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://192.168.1.12/ws/GetMaintenanceContractBSv1PortType.svc?wsdl", ConfigurationName="PMSWebServiceReference.PMSWebServicesSoapType")]
    public interface PMSWebServicesSoapType {
        
        [System.ServiceModel.OperationContractAttribute(Action="", ReplyAction="*")]
        System.Threading.Tasks.Task<PMSWebServiceReference.getMaintenanceContractResponse> getMaintenanceContractRequestAsync(getMaintenanceContractRequest request);
    }
}
