using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;
using System.ServiceModel;

namespace VerifyWorkShopInvoice
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ClaimResponse", WrapperNamespace="http://xmlns.ixrano.com/BR/BS/v1", IsWrapped=true)]
    public class ClaimResponse
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://xmlns.ixrano.com/BR/BS/v1", Order=0)]
        public VerifyWorkShopInvoice.ClaimRecRes[] ClaimRecRes;
        
        public ClaimResponse()
        {
        }
        
        public ClaimResponse(VerifyWorkShopInvoice.ClaimRecRes[] ClaimRecRes)
        {
            this.ClaimRecRes = ClaimRecRes;
        }
    }
}
