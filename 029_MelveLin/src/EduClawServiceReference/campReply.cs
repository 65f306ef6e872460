using System.Diagnostics;
using System.Runtime.Serialization;

namespace EduClawServiceReference
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="campReply", Namespace="http://www.claw.ixrano.com/clawapi")]
    public class campReply
    {
        
        private campReplyCampRRec[] campRRecField;
        
        private string interfaceVersionField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public campReplyCampRRec[] campRRec
        {
            get
            {
                return this.campRRecField;
            }
            set
            {
                this.campRRecField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string interfaceVersion
        {
            get
            {
                return this.interfaceVersionField;
            }
            set
            {
                this.interfaceVersionField = value;
            }
        }
    }
}
