using System.Diagnostics;
using System.Runtime.Serialization;

namespace EduClawServiceReference
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="camp", Namespace="http://www.claw.ixrano.com/clawapi")]
    public class camp
    {
        
        private campCampRec[] campRecField;
        
        private string interfaceVersionField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public campCampRec[] campRec
        {
            get
            {
                return this.campRecField;
            }
            set
            {
                this.campRecField = value;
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
