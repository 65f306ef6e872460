using System;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace EduClawServiceReference
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="campCampRec", Namespace="http://www.claw.ixrano.com/clawapi")]
    public class campCampRec
    {
        
        private string SpCostLimitCurrencyField;
        
        private string campNoField;
        
        private string chassiNoField;
        
        private string custNoField;
        
        private string distrCampCodeField;
        
        private string distrNationCodeField;
        
        private string distrNoField;
        
        private string nationCodeField;
        
        private string prodTypeField;
        
        private System.DateTime repDateField;
        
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
    }
}
