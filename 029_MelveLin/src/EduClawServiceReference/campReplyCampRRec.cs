using System;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace EduClawServiceReference
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="campReplyCampRRec", Namespace="http://www.claw.ixrano.com/clawapi")]
    public class campReplyCampRRec
    {
        
        private string SpCostLimitCurrencyField;
        
        private string campNoField;
        
        private campReplyCampRRecCampOp[] campOpField;
        
        private campReplyCampRRecCampPart[] campPartField;
        
        private string campTypeField;
        
        private string chassiNoField;
        
        private campReplyCampRRecComp[] compField;
        
        private string custNoField;
        
        private campReplyCampRRecDescrCode descrCodeField;
        
        private string distrCampCodeField;
        
        private string distrCampDescrField;
        
        private string distrCampRefNoField;
        
        private string distrNationCodeField;
        
        private string distrNoField;
        
        private campReplyCampRRecFaultDescr[] faultDescrField;
        
        private string maingroupField;
        
        private string nationCodeField;
        
        private string prodTypeField;
        
        private System.DateTime repDateField;
        
        private string resultCodeField;
        
        private string subgroupField;
        
        private string swCampCodeField;
        
        private campReplyCampRRecTitleCode titleCodeField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SpCostLimitCurrency
        {
            get
            {
                return this.SpCostLimitCurrencyField;
            }
            set
            {
                this.SpCostLimitCurrencyField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string campNo
        {
            get
            {
                return this.campNoField;
            }
            set
            {
                this.campNoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public campReplyCampRRecCampOp[] campOp
        {
            get
            {
                return this.campOpField;
            }
            set
            {
                this.campOpField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public campReplyCampRRecCampPart[] campPart
        {
            get
            {
                return this.campPartField;
            }
            set
            {
                this.campPartField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string campType
        {
            get
            {
                return this.campTypeField;
            }
            set
            {
                this.campTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string chassiNo
        {
            get
            {
                return this.chassiNoField;
            }
            set
            {
                this.chassiNoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public campReplyCampRRecComp[] comp
        {
            get
            {
                return this.compField;
            }
            set
            {
                this.compField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string custNo
        {
            get
            {
                return this.custNoField;
            }
            set
            {
                this.custNoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public campReplyCampRRecDescrCode descrCode
        {
            get
            {
                return this.descrCodeField;
            }
            set
            {
                this.descrCodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string distrCampCode
        {
            get
            {
                return this.distrCampCodeField;
            }
            set
            {
                this.distrCampCodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string distrCampDescr
        {
            get
            {
                return this.distrCampDescrField;
            }
            set
            {
                this.distrCampDescrField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string distrCampRefNo
        {
            get
            {
                return this.distrCampRefNoField;
            }
            set
            {
                this.distrCampRefNoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string distrNationCode
        {
            get
            {
                return this.distrNationCodeField;
            }
            set
            {
                this.distrNationCodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string distrNo
        {
            get
            {
                return this.distrNoField;
            }
            set
            {
                this.distrNoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public campReplyCampRRecFaultDescr[] faultDescr
        {
            get
            {
                return this.faultDescrField;
            }
            set
            {
                this.faultDescrField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string maingroup
        {
            get
            {
                return this.maingroupField;
            }
            set
            {
                this.maingroupField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string nationCode
        {
            get
            {
                return this.nationCodeField;
            }
            set
            {
                this.nationCodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string prodType
        {
            get
            {
                return this.prodTypeField;
            }
            set
            {
                this.prodTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime repDate
        {
            get
            {
                return this.repDateField;
            }
            set
            {
                this.repDateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string resultCode
        {
            get
            {
                return this.resultCodeField;
            }
            set
            {
                this.resultCodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string subgroup
        {
            get
            {
                return this.subgroupField;
            }
            set
            {
                this.subgroupField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string swCampCode
        {
            get
            {
                return this.swCampCodeField;
            }
            set
            {
                this.swCampCodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public campReplyCampRRecTitleCode titleCode
        {
            get
            {
                return this.titleCodeField;
            }
            set
            {
                this.titleCodeField = value;
            }
        }
    }
}
