namespace EduClawServiceReference
{
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="claimStatusReplyClaimRecResponseValues", Namespace="http://www.claw.ixrano.com/clawapi")]
    public class claimStatusReplyClaimRecResponseValues
    {
        
        private string agreementIdField;
        
        private string chassiNoField;
        
        private string claimNoField;
        
        private claimStatusReplyClaimRecResponseValuesClaimsReply claimsReplyField;
        
        private decimal compLcAmtField;
        
        private bool compLcAmtSpecifiedField;
        
        private decimal compMiscAmtField;
        
        private bool compMiscAmtSpecifiedField;
        
        private claimStatusReplyClaimRecResponseValuesCostL[] costLField;
        
        private claimStatusReplyClaimRecResponseValuesCostP[] costPField;
        
        private claimStatusReplyClaimRecResponseValuesCostS[] costSField;
        
        private claimStatusReplyClaimRecResponseValuesCostU[] costUField;
        
        private System.DateTime creditDateField;
        
        private bool creditDateSpecifiedField;
        
        private string creditNoteField;
        
        private string custNoField;
        
        private claimStatusReplyClaimRecResponseValuesExplanationCode explanationCodeField;
        
        private string failNoField;
        
        private claimStatusReplyClaimRecResponseValuesFaultDescr[] faultDescrField;
        
        private string jobNoField;
        
        private string localClaimCodeField;
        
        private string nationCodeField;
        
        private string prodTypeField;
        
        private string reconNoField;
        
        private string replyTextField;
        
        private string resultCodeField;
        
        private claimStatusReplyClaimRecResponseValuesResultCodeDescr resultCodeDescrField;
        
        private string workOrdNoField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string agreementId
        {
            get
            {
                return this.agreementIdField;
            }
            set
            {
                this.agreementIdField = value;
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
        public string claimNo
        {
            get
            {
                return this.claimNoField;
            }
            set
            {
                this.claimNoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public claimStatusReplyClaimRecResponseValuesClaimsReply claimsReply
        {
            get
            {
                return this.claimsReplyField;
            }
            set
            {
                this.claimsReplyField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal compLcAmt
        {
            get
            {
                return this.compLcAmtField;
            }
            set
            {
                this.compLcAmtField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool compLcAmtSpecified
        {
            get
            {
                return this.compLcAmtSpecifiedField;
            }
            set
            {
                this.compLcAmtSpecifiedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal compMiscAmt
        {
            get
            {
                return this.compMiscAmtField;
            }
            set
            {
                this.compMiscAmtField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool compMiscAmtSpecified
        {
            get
            {
                return this.compMiscAmtSpecifiedField;
            }
            set
            {
                this.compMiscAmtSpecifiedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public claimStatusReplyClaimRecResponseValuesCostL[] costL
        {
            get
            {
                return this.costLField;
            }
            set
            {
                this.costLField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public claimStatusReplyClaimRecResponseValuesCostP[] costP
        {
            get
            {
                return this.costPField;
            }
            set
            {
                this.costPField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public claimStatusReplyClaimRecResponseValuesCostS[] costS
        {
            get
            {
                return this.costSField;
            }
            set
            {
                this.costSField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public claimStatusReplyClaimRecResponseValuesCostU[] costU
        {
            get
            {
                return this.costUField;
            }
            set
            {
                this.costUField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime creditDate
        {
            get
            {
                return this.creditDateField;
            }
            set
            {
                this.creditDateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool creditDateSpecified
        {
            get
            {
                return this.creditDateSpecifiedField;
            }
            set
            {
                this.creditDateSpecifiedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string creditNote
        {
            get
            {
                return this.creditNoteField;
            }
            set
            {
                this.creditNoteField = value;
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
        public claimStatusReplyClaimRecResponseValuesExplanationCode explanationCode
        {
            get
            {
                return this.explanationCodeField;
            }
            set
            {
                this.explanationCodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string failNo
        {
            get
            {
                return this.failNoField;
            }
            set
            {
                this.failNoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public claimStatusReplyClaimRecResponseValuesFaultDescr[] faultDescr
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
        public string jobNo
        {
            get
            {
                return this.jobNoField;
            }
            set
            {
                this.jobNoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string localClaimCode
        {
            get
            {
                return this.localClaimCodeField;
            }
            set
            {
                this.localClaimCodeField = value;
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
        public string reconNo
        {
            get
            {
                return this.reconNoField;
            }
            set
            {
                this.reconNoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string replyText
        {
            get
            {
                return this.replyTextField;
            }
            set
            {
                this.replyTextField = value;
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
        public claimStatusReplyClaimRecResponseValuesResultCodeDescr resultCodeDescr
        {
            get
            {
                return this.resultCodeDescrField;
            }
            set
            {
                this.resultCodeDescrField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string workOrdNo
        {
            get
            {
                return this.workOrdNoField;
            }
            set
            {
                this.workOrdNoField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="claimStatusReplyClaimRecRequestValuesCostL", Namespace="http://www.claw.ixrano.com/clawapi")]
    public class claimStatusReplyClaimRecRequestValuesCostL
    {
        
        private string extRowIdField;
        
        private string opCodeField;
        
        private string qtyField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string extRowId
        {
            get
            {
                return this.extRowIdField;
            }
            set
            {
                this.extRowIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string opCode
        {
            get
            {
                return this.opCodeField;
            }
            set
            {
                this.opCodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string qty
        {
            get
            {
                return this.qtyField;
            }
            set
            {
                this.qtyField = value;
            }
        }

    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="claimStatusReplyClaimRecRequestValuesCostP", Namespace="http://www.claw.ixrano.com/clawapi")]
    public class claimStatusReplyClaimRecRequestValuesCostP
    {
        
        private string assortmentCodeField;
        
        private string extRowIdField;
        
        private string partNoField;
        
        private string qtyField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string assortmentCode
        {
            get
            {
                return this.assortmentCodeField;
            }
            set
            {
                this.assortmentCodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string extRowId
        {
            get
            {
                return this.extRowIdField;
            }
            set
            {
                this.extRowIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string partNo
        {
            get
            {
                return this.partNoField;
            }
            set
            {
                this.partNoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string qty
        {
            get
            {
                return this.qtyField;
            }
            set
            {
                this.qtyField = value;
            }
        }

    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="claimStatusReplyClaimRecRequestValuesCostS", Namespace="http://www.claw.ixrano.com/clawapi")]
    public class claimStatusReplyClaimRecRequestValuesCostS
    {
        
        private claimStatusReplyClaimRecRequestValuesCostSDescr descrField;
        
        private string descriptionField;
        
        private string extRowIdField;
        
        private decimal spCostAmtField;
        
        private string typeSpecCodeField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public claimStatusReplyClaimRecRequestValuesCostSDescr descr
        {
            get
            {
                return this.descrField;
            }
            set
            {
                this.descrField = value;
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string extRowId
        {
            get
            {
                return this.extRowIdField;
            }
            set
            {
                this.extRowIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal spCostAmt
        {
            get
            {
                return this.spCostAmtField;
            }
            set
            {
                this.spCostAmtField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string typeSpecCode
        {
            get
            {
                return this.typeSpecCodeField;
            }
            set
            {
                this.typeSpecCodeField = value;
            }
        }

    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="claimStatusReplyClaimRecRequestValuesCostU", Namespace="http://www.claw.ixrano.com/clawapi")]
    public class claimStatusReplyClaimRecRequestValuesCostU
    {
        
        private claimStatusReplyClaimRecRequestValuesCostUDescr descrField;
        
        private string descriptionField;
        
        private string extRowIdField;
        
        private decimal noOfHoursField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public claimStatusReplyClaimRecRequestValuesCostUDescr descr
        {
            get
            {
                return this.descrField;
            }
            set
            {
                this.descrField = value;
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string extRowId
        {
            get
            {
                return this.extRowIdField;
            }
            set
            {
                this.extRowIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal noOfHours
        {
            get
            {
                return this.noOfHoursField;
            }
            set
            {
                this.noOfHoursField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="claimStatusReplyClaimRecRequestValuesCostX01", Namespace="http://www.claw.ixrano.com/clawapi")]
    public class claimStatusReplyClaimRecRequestValuesCostX01
    {
        
        private string descrField;
        
        private string extRowIdField;
        
        private decimal travelDistField;
        
        private decimal travelTimeField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string descr
        {
            get
            {
                return this.descrField;
            }
            set
            {
                this.descrField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string extRowId
        {
            get
            {
                return this.extRowIdField;
            }
            set
            {
                this.extRowIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal travelDist
        {
            get
            {
                return this.travelDistField;
            }
            set
            {
                this.travelDistField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal travelTime
        {
            get
            {
                return this.travelTimeField;
            }
            set
            {
                this.travelTimeField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="claimStatusReplyClaimRecRequestValuesTimeStamp", Namespace="http://www.claw.ixrano.com/clawapi")]
    public class claimStatusReplyClaimRecRequestValuesTimeStamp
    {
        
        private string StartTimeField;
        
        private string stopTimeField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string StartTime
        {
            get
            {
                return this.StartTimeField;
            }
            set
            {
                this.StartTimeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string stopTime
        {
            get
            {
                return this.stopTimeField;
            }
            set
            {
                this.stopTimeField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="claimStatusReplyClaimRecRequestValuesCostSDescr", Namespace="http://www.claw.ixrano.com/clawapi")]
    public class claimStatusReplyClaimRecRequestValuesCostSDescr
    {
        
        private string codeIdField;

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
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="claimStatusReplyClaimRecRequestValuesCostUDescr", Namespace="http://www.claw.ixrano.com/clawapi")]
    public class claimStatusReplyClaimRecRequestValuesCostUDescr
    {
        
        private string codeIdField;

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
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="claimStatusReplyClaimRecResponseValuesClaimsReply", Namespace="http://www.claw.ixrano.com/clawapi")]
    public class claimStatusReplyClaimRecResponseValuesClaimsReply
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
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="claimStatusReplyClaimRecResponseValuesExplanationCode", Namespace="http://www.claw.ixrano.com/clawapi")]
    public class claimStatusReplyClaimRecResponseValuesExplanationCode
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
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="claimStatusReplyClaimRecResponseValuesResultCodeDescr", Namespace="http://www.claw.ixrano.com/clawapi")]
    public class claimStatusReplyClaimRecResponseValuesResultCodeDescr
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
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="claimStatusReplyClaimRecResponseValuesCostL", Namespace="http://www.claw.ixrano.com/clawapi")]
    public class claimStatusReplyClaimRecResponseValuesCostL
    {
        
        private decimal compAmtField;
        
        private decimal compFactorField;
        
        private string compQtyField;
        
        private decimal compTimeField;
        
        private string extRowIdField;
        
        private decimal hourPriceField;
        
        private string opCodeField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal compAmt
        {
            get
            {
                return this.compAmtField;
            }
            set
            {
                this.compAmtField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal compFactor
        {
            get
            {
                return this.compFactorField;
            }
            set
            {
                this.compFactorField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string compQty
        {
            get
            {
                return this.compQtyField;
            }
            set
            {
                this.compQtyField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal compTime
        {
            get
            {
                return this.compTimeField;
            }
            set
            {
                this.compTimeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string extRowId
        {
            get
            {
                return this.extRowIdField;
            }
            set
            {
                this.extRowIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal hourPrice
        {
            get
            {
                return this.hourPriceField;
            }
            set
            {
                this.hourPriceField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string opCode
        {
            get
            {
                return this.opCodeField;
            }
            set
            {
                this.opCodeField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="claimStatusReplyClaimRecResponseValuesCostP", Namespace="http://www.claw.ixrano.com/clawapi")]
    public class claimStatusReplyClaimRecResponseValuesCostP
    {
        
        private string assortmentCodeField;
        
        private decimal compAmtField;
        
        private bool compAmtSpecifiedField;
        
        private decimal compFactorField;
        
        private bool compFactorSpecifiedField;
        
        private string compQtyField;
        
        private decimal discountField;
        
        private bool discountSpecifiedField;
        
        private string extRowIdField;
        
        private claimStatusReplyClaimRecResponseValuesCostPGoodsAddress[] goodsAddressField;
        
        private decimal grossPriceField;
        
        private bool grossPriceSpecifiedField;
        
        private string partNoField;
        
        private string resultGoodsCodeField;
        
        private claimStatusReplyClaimRecResponseValuesCostPResultGoodsDescr resultGoodsDescrField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string assortmentCode
        {
            get
            {
                return this.assortmentCodeField;
            }
            set
            {
                this.assortmentCodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal compAmt
        {
            get
            {
                return this.compAmtField;
            }
            set
            {
                this.compAmtField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool compAmtSpecified
        {
            get
            {
                return this.compAmtSpecifiedField;
            }
            set
            {
                this.compAmtSpecifiedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal compFactor
        {
            get
            {
                return this.compFactorField;
            }
            set
            {
                this.compFactorField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool compFactorSpecified
        {
            get
            {
                return this.compFactorSpecifiedField;
            }
            set
            {
                this.compFactorSpecifiedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string compQty
        {
            get
            {
                return this.compQtyField;
            }
            set
            {
                this.compQtyField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal discount
        {
            get
            {
                return this.discountField;
            }
            set
            {
                this.discountField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool discountSpecified
        {
            get
            {
                return this.discountSpecifiedField;
            }
            set
            {
                this.discountSpecifiedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string extRowId
        {
            get
            {
                return this.extRowIdField;
            }
            set
            {
                this.extRowIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public claimStatusReplyClaimRecResponseValuesCostPGoodsAddress[] goodsAddress
        {
            get
            {
                return this.goodsAddressField;
            }
            set
            {
                this.goodsAddressField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal grossPrice
        {
            get
            {
                return this.grossPriceField;
            }
            set
            {
                this.grossPriceField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool grossPriceSpecified
        {
            get
            {
                return this.grossPriceSpecifiedField;
            }
            set
            {
                this.grossPriceSpecifiedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string partNo
        {
            get
            {
                return this.partNoField;
            }
            set
            {
                this.partNoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string resultGoodsCode
        {
            get
            {
                return this.resultGoodsCodeField;
            }
            set
            {
                this.resultGoodsCodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public claimStatusReplyClaimRecResponseValuesCostPResultGoodsDescr resultGoodsDescr
        {
            get
            {
                return this.resultGoodsDescrField;
            }
            set
            {
                this.resultGoodsDescrField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="claimStatusReplyClaimRecResponseValuesCostS", Namespace="http://www.claw.ixrano.com/clawapi")]
    public class claimStatusReplyClaimRecResponseValuesCostS
    {
        
        private decimal compFactorField;
        
        private decimal compSpCostAmtField;
        
        private string extRowIdField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal compFactor
        {
            get
            {
                return this.compFactorField;
            }
            set
            {
                this.compFactorField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal compSpCostAmt
        {
            get
            {
                return this.compSpCostAmtField;
            }
            set
            {
                this.compSpCostAmtField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string extRowId
        {
            get
            {
                return this.extRowIdField;
            }
            set
            {
                this.extRowIdField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="claimStatusReplyClaimRecResponseValuesCostU", Namespace="http://www.claw.ixrano.com/clawapi")]
    public class claimStatusReplyClaimRecResponseValuesCostU
    {
        
        private decimal compAmtField;
        
        private decimal compFactorField;
        
        private decimal compTimeField;
        
        private string extRowIdField;
        
        private decimal hourPriceField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal compAmt
        {
            get
            {
                return this.compAmtField;
            }
            set
            {
                this.compAmtField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal compFactor
        {
            get
            {
                return this.compFactorField;
            }
            set
            {
                this.compFactorField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal compTime
        {
            get
            {
                return this.compTimeField;
            }
            set
            {
                this.compTimeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string extRowId
        {
            get
            {
                return this.extRowIdField;
            }
            set
            {
                this.extRowIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal hourPrice
        {
            get
            {
                return this.hourPriceField;
            }
            set
            {
                this.hourPriceField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="claimStatusReplyClaimRecResponseValuesFaultDescr", Namespace="http://www.claw.ixrano.com/clawapi")]
    public class claimStatusReplyClaimRecResponseValuesFaultDescr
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
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="claimStatusReplyClaimRecResponseValuesCostPResultGoodsDescr", Namespace="http://www.claw.ixrano.com/clawapi")]
    public class claimStatusReplyClaimRecResponseValuesCostPResultGoodsDescr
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
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="claimStatusReplyClaimRecResponseValuesCostPGoodsAddress", Namespace="http://www.claw.ixrano.com/clawapi")]
    public class claimStatusReplyClaimRecResponseValuesCostPGoodsAddress
    {
        
        private string addressField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string address
        {
            get
            {
                return this.addressField;
            }
            set
            {
                this.addressField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="tokenRequest", Namespace="http://www.claw.ixrano.com/clawapi")]
    public class tokenRequest
    {
        
        private string interfaceVersionField;
        
        private string passwordField;
        
        private string usernameField;
        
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string password
        {
            get
            {
                return this.passwordField;
            }
            set
            {
                this.passwordField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string username
        {
            get
            {
                return this.usernameField;
            }
            set
            {
                this.usernameField = value;
            }
        }
    }
}
