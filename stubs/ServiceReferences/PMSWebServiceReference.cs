// Stand-in for the part of the generated WCF client "PMSWebServiceReference" (Scania PMS web service,
// maintenance contract query) that is missing from 029_MelveLin/src/PMSWebServiceReference: the request
// message of getMaintenanceContractRequestAsync. The contract interface (PMSWebServicesSoapType) and the
// response message stay in 029. No code here calls the operation yet, so the real request members are
// not known; the message is an unwrapped message contract with no body members. The service itself is a
// host that isn't here; its address comes from SCA_PARAMETRO (LINK_WS_CONSULTA_PROD_PMS / _HOMO_PMS).
namespace PMSWebServiceReference
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped = false)]
    public class getMaintenanceContractRequest
    {
        public getMaintenanceContractRequest()
        {
        }
    }
}
