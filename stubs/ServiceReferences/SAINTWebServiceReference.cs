// Stand-in for the part of the generated WCF client "SAINTWebServiceReference" (Scania SAINT web service,
// GOP value and GOP dealer whitelist) that is missing from 029_MelveLin/src/SAINTWebServiceReference:
// the GetGOP request message. The rest of that generated code (SAINTWebServicesSoapType, GetGOPResponse,
// SetGOPDealerRequest/Response) stays in 029. Written from its caller (ScaParametroService.ObterGepGOPValor),
// which asks for the current GOP value; the real WSDL is not here, so the request is an unwrapped
// message contract with no body members. The service itself is a host that isn't here; its address
// comes from SCA_PARAMETRO (LINK_WS_PROD_SAINT / LINK_WS_HOMO_SAINT).
namespace SAINTWebServiceReference
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ServiceModel.MessageContractAttribute(IsWrapped = false)]
    public class GetGOPRequest
    {
        public GetGOPRequest()
        {
        }
    }
}
