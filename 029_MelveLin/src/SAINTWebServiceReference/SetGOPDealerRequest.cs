using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;
using System.ServiceModel;

namespace SAINTWebServiceReference
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class SetGOPDealerRequest
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public long e_CustomerID;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string e_DealerId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public string e_IsHomeDealer;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        public decimal e_GOP_Value;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=4)]
        public System.DateTime e_GOP_ValidityDate;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=5)]
        public string e_Remarks;
        
        public SetGOPDealerRequest()
        {
        }

        public SetGOPDealerRequest(long e_CustomerID, string e_DealerId, string e_IsHomeDealer, decimal e_GOP_Value, System.DateTime e_GOP_ValidityDate, string e_Remarks)
        {
            this.e_CustomerID = e_CustomerID;
            this.e_DealerId = e_DealerId;
            this.e_IsHomeDealer = e_IsHomeDealer;
            this.e_GOP_Value = e_GOP_Value;
            this.e_GOP_ValidityDate = e_GOP_ValidityDate;
            this.e_Remarks = e_Remarks;
        }
    }
}
