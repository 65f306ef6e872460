using System.Diagnostics;
using System.Runtime.Serialization;

namespace EduClawServiceReference
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="campReplyCampRRecDescrCode", Namespace="http://www.claw.ixrano.com/clawapi")]
    public class campReplyCampRRecDescrCode
    {
        
        private string codeIdField;
        
        private string codeTypeIdField;
        
        private string descriptionField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string codeId
        {
            get
            {
                return this.codeIdField;
            }
            set
            {
                this.codeIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string codeTypeId
        {
            get
            {
                return this.codeTypeIdField;
            }
            set
            {
                this.codeTypeIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string description
        {
            get
            {
                return this.descriptionField;
            }
            set
            {
                this.descriptionField = value;
            }
        }
    }
}
