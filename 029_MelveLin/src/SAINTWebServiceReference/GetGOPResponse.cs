using System.Diagnostics;
using System.Xml.Serialization;
using System.ServiceModel;

namespace SAINTWebServiceReference
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class GetGOPResponse
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public decimal GetGOPResult;

        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string s_message;

        public GetGOPResponse()
        {
        }

        public GetGOPResponse(decimal GetGOPResult, string s_message)
        {
            this.GetGOPResult = GetGOPResult;
            this.s_message = s_message;
        }
    }
}
