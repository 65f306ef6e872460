using System.Diagnostics;
using System.Xml.Serialization;
using System.ServiceModel;

namespace PMSWebServiceReference
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.3")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    public class getMaintenanceContractResponse
    {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=0)]
        public string contractNumber;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=1)]
        public string finalDate;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=2)]
        public string finalKm;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=3)]
        public string currentSituation;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=4)]
        public string contractType;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=5)]
        public string chargeType;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=6)]
        public string flagLocal;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=7)]
        public string tipoContrato;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=8)]
        public string homeDealer;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=9)]
        public string homeDealerName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=10)]
        public string homeDealerShortName;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=11)]
        public string discountId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=12)]
        public string discountIdDescr;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=13)]
        public string discountType;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=14)]
        public string discountTypeDescr;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=15)]
        public decimal discountValue;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=16)]
        public string dealerId;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="", Order=17)]
        public string emails;
        
        public getMaintenanceContractResponse()
        {
        }
        
        public getMaintenanceContractResponse(string contractNumber, string finalDate, string finalKm, string currentSituation, string contractType, string chargeType, string flagLocal, string tipoContrato, string homeDealer, string homeDealerName, string homeDealerShortName, string discountId, string discountIdDescr, string discountType, string discountTypeDescr, decimal discountValue, string dealerId, string emails)
        {
            this.contractNumber = contractNumber;
            this.finalDate = finalDate;
            this.finalKm = finalKm;
            this.currentSituation = currentSituation;
            this.contractType = contractType;
            this.chargeType = chargeType;
            this.flagLocal = flagLocal;
            this.tipoContrato = tipoContrato;
            this.homeDealer = homeDealer;
            this.homeDealerName = homeDealerName;
            this.homeDealerShortName = homeDealerShortName;
            this.discountId = discountId;
            this.discountIdDescr = discountIdDescr;
            this.discountType = discountType;
            this.discountTypeDescr = discountTypeDescr;
            this.discountValue = discountValue;
            this.dealerId = dealerId;
            this.emails = emails;
        }
    }
}
