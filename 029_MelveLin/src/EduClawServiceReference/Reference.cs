namespace EduClawServiceReference {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="campReplyCampRRecTitleCode", Namespace="http://www.claw.ixrano.com/clawapi")]
    public partial class campReplyCampRRecTitleCode : object {
        
        private string codeIdField;
        
        private string codeTypeIdField;
        
        private string descriptionField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string codeId {
            get {
                return this.codeIdField;
            }
            set {
                this.codeIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string codeTypeId {
            get {
                return this.codeTypeIdField;
            }
            set {
                this.codeTypeIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="campReplyCampRRecCampOp", Namespace="http://www.claw.ixrano.com/clawapi")]
    public partial class campReplyCampRRecCampOp : object {
        
        private string opCodeField;
        
        private string qtyField;
        
        private decimal timeField;
        
        private string variantsField;
        
        private string workScopeField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string opCode {
            get {
                return this.opCodeField;
            }
            set {
                this.opCodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string qty {
            get {
                return this.qtyField;
            }
            set {
                this.qtyField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal time {
            get {
                return this.timeField;
            }
            set {
                this.timeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string variants {
            get {
                return this.variantsField;
            }
            set {
                this.variantsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string workScope {
            get {
                return this.workScopeField;
            }
            set {
                this.workScopeField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="campReplyCampRRecCampPart", Namespace="http://www.claw.ixrano.com/clawapi")]
    public partial class campReplyCampRRecCampPart : object {
        
        private string assortmentCodeField;
        
        private string claimCodeField;
        
        private string damageCodeField;
        
        private string descrField;
        
        private string partNoField;
        
        private string qtyField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string assortmentCode {
            get {
                return this.assortmentCodeField;
            }
            set {
                this.assortmentCodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string claimCode {
            get {
                return this.claimCodeField;
            }
            set {
                this.claimCodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string damageCode {
            get {
                return this.damageCodeField;
            }
            set {
                this.damageCodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string descr {
            get {
                return this.descrField;
            }
            set {
                this.descrField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string partNo {
            get {
                return this.partNoField;
            }
            set {
                this.partNoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string qty {
            get {
                return this.qtyField;
            }
            set {
                this.qtyField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="campReplyCampRRecComp", Namespace="http://www.claw.ixrano.com/clawapi")]
    public partial class campReplyCampRRecComp : object {
        
        private decimal compPercentField;
        
        private string maxDelDaysField;
        
        private string maxMileageField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal compPercent {
            get {
                return this.compPercentField;
            }
            set {
                this.compPercentField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string maxDelDays {
            get {
                return this.maxDelDaysField;
            }
            set {
                this.maxDelDaysField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string maxMileage {
            get {
                return this.maxMileageField;
            }
            set {
                this.maxMileageField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="campReplyCampRRecFaultDescr", Namespace="http://www.claw.ixrano.com/clawapi")]
    public partial class campReplyCampRRecFaultDescr : object {
        
        private string codeIdField;
        
        private string codeTypeIdField;
        
        private string descriptionField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string codeId {
            get {
                return this.codeIdField;
            }
            set {
                this.codeIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string codeTypeId {
            get {
                return this.codeTypeIdField;
            }
            set {
                this.codeTypeIdField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="claimStatus", Namespace="http://www.claw.ixrano.com/clawapi")]
    public partial class claimStatus : object {
        
        private claimStatusClaimStatusRec[] claimStatusRecField;
        
        private string interfaceVersionField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public claimStatusClaimStatusRec[] claimStatusRec {
            get {
                return this.claimStatusRecField;
            }
            set {
                this.claimStatusRecField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string interfaceVersion {
            get {
                return this.interfaceVersionField;
            }
            set {
                this.interfaceVersionField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="claimStatusClaimStatusRec", Namespace="http://www.claw.ixrano.com/clawapi")]
    public partial class claimStatusClaimStatusRec : object {
        
        private string chassiNoField;
        
        private string claimNoField;
        
        private claimStatusClaimStatusRecClawValues clawValuesField;
        
        private string custNoField;
        
        private string failNoField;
        
        private string jobNoField;
        
        private string nationCodeField;
        
        private string prodTypeField;
        
        private string reconNoField;
        
        private string workOrdNoField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string chassiNo {
            get {
                return this.chassiNoField;
            }
            set {
                this.chassiNoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string claimNo {
            get {
                return this.claimNoField;
            }
            set {
                this.claimNoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public claimStatusClaimStatusRecClawValues clawValues {
            get {
                return this.clawValuesField;
            }
            set {
                this.clawValuesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string custNo {
            get {
                return this.custNoField;
            }
            set {
                this.custNoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string failNo {
            get {
                return this.failNoField;
            }
            set {
                this.failNoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string jobNo {
            get {
                return this.jobNoField;
            }
            set {
                this.jobNoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string nationCode {
            get {
                return this.nationCodeField;
            }
            set {
                this.nationCodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string prodType {
            get {
                return this.prodTypeField;
            }
            set {
                this.prodTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string reconNo {
            get {
                return this.reconNoField;
            }
            set {
                this.reconNoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string workOrdNo {
            get {
                return this.workOrdNoField;
            }
            set {
                this.workOrdNoField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="claimStatusClaimStatusRecClawValues", Namespace="http://www.claw.ixrano.com/clawapi")]
    public partial class claimStatusClaimStatusRecClawValues : object {
        
        private string dmsRefNoField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string dmsRefNo {
            get {
                return this.dmsRefNoField;
            }
            set {
                this.dmsRefNoField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="claimStatusReply", Namespace="http://www.claw.ixrano.com/clawapi")]
    public partial class claimStatusReply : object {
        
        private claimStatusReplyClaimRec[] claimRecField;
        
        private string interfaceVersionField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public claimStatusReplyClaimRec[] claimRec {
            get {
                return this.claimRecField;
            }
            set {
                this.claimRecField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string interfaceVersion {
            get {
                return this.interfaceVersionField;
            }
            set {
                this.interfaceVersionField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="claimStatusReplyClaimRec", Namespace="http://www.claw.ixrano.com/clawapi")]
    public partial class claimStatusReplyClaimRec : object {
        
        private claimStatusReplyClaimRecClawValues clawValuesField;
        
        private claimStatusReplyClaimRecRequestValues requestValuesField;
        
        private claimStatusReplyClaimRecResponseValues responseValuesField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public claimStatusReplyClaimRecClawValues clawValues {
            get {
                return this.clawValuesField;
            }
            set {
                this.clawValuesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public claimStatusReplyClaimRecRequestValues requestValues {
            get {
                return this.requestValuesField;
            }
            set {
                this.requestValuesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public claimStatusReplyClaimRecResponseValues responseValues {
            get {
                return this.responseValuesField;
            }
            set {
                this.responseValuesField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="claimStatusReplyClaimRecClawValues", Namespace="http://www.claw.ixrano.com/clawapi")]
    public partial class claimStatusReplyClaimRecClawValues : object {
        
        private string campTypeField;
        
        private string dmsRefNoField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string campType {
            get {
                return this.campTypeField;
            }
            set {
                this.campTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string dmsRefNo {
            get {
                return this.dmsRefNoField;
            }
            set {
                this.dmsRefNoField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="claimStatusReplyClaimRecRequestValues", Namespace="http://www.claw.ixrano.com/clawapi")]
    public partial class claimStatusReplyClaimRecRequestValues : object {
        
        private string assortmentCodeField;
        
        private System.DateTime bookDateField;
        
        private bool bookDateSpecifiedField;
        
        private string campNoField;
        
        private string chassiNoField;
        
        private string claimNoField;
        
        private string claimTypeField;
        
        private string complMgCodeField;
        
        private System.DateTime complainDateField;
        
        private string contractWorkshopField;
        
        private claimStatusReplyClaimRecRequestValuesCostL[] costLField;
        
        private claimStatusReplyClaimRecRequestValuesCostP[] costPField;
        
        private claimStatusReplyClaimRecRequestValuesCostS[] costSField;
        
        private claimStatusReplyClaimRecRequestValuesCostU[] costUField;
        
        private claimStatusReplyClaimRecRequestValuesCostX01[] costX01Field;
        
        private decimal custAmtField;
        
        private string custNoField;
        
        private string custTextField;
        
        private string damagePartNoField;
        
        private string delCodeField;
        
        private string demFactorLField;
        
        private string demFactorPField;
        
        private string demFactorSField;
        
        private string demFactorUField;
        
        private string demTypeField;
        
        private string distrNationCodeField;
        
        private string distrNoField;
        
        private string elapsedTimeField;
        
        private string epsNameField;
        
        private string failNoField;
        
        private string failRepNoField;
        
        private string failureCodeField;
        
        private string fieldTestNoField;
        
        private string forVehicleField;
        
        private string jobNoField;
        
        private string localClaimCodeField;
        
        private string locationCodeField;
        
        private string maingroupField;
        
        private string maintCodeField;
        
        private string manufCodeField;
        
        private string mechanicField;
        
        private string mileageField;
        
        private System.DateTime mountDateField;
        
        private bool mountDateSpecifiedField;
        
        private string mountMileageField;
        
        private string nationCodeField;
        
        private System.DateTime openDateField;
        
        private bool openDateSpecifiedField;
        
        private string priceListField;
        
        private string prodTypeField;
        
        private string receptionistField;
        
        private string reconNoField;
        
        private string refClaimNoField;
        
        private string refNoField;
        
        private string refTextField;
        
        private System.DateTime repDateField;
        
        private string repairCodeField;
        
        private string sourceCodeField;
        
        private string subgroupField;
        
        private string symptomCodeField;
        
        private claimStatusReplyClaimRecRequestValuesTimeStamp[] timeStampField;
        
        private string timeStampCodeField;
        
        private string userConfField;
        
        private string verCodeField;
        
        private string workOrdNoField;
        
        private string workshopTextField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string assortmentCode {
            get {
                return this.assortmentCodeField;
            }
            set {
                this.assortmentCodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime bookDate {
            get {
                return this.bookDateField;
            }
            set {
                this.bookDateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool bookDateSpecified {
            get {
                return this.bookDateSpecifiedField;
            }
            set {
                this.bookDateSpecifiedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string campNo {
            get {
                return this.campNoField;
            }
            set {
                this.campNoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string chassiNo {
            get {
                return this.chassiNoField;
            }
            set {
                this.chassiNoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string claimNo {
            get {
                return this.claimNoField;
            }
            set {
                this.claimNoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string claimType {
            get {
                return this.claimTypeField;
            }
            set {
                this.claimTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string complMgCode {
            get {
                return this.complMgCodeField;
            }
            set {
                this.complMgCodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime complainDate {
            get {
                return this.complainDateField;
            }
            set {
                this.complainDateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string contractWorkshop {
            get {
                return this.contractWorkshopField;
            }
            set {
                this.contractWorkshopField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public claimStatusReplyClaimRecRequestValuesCostL[] costL {
            get {
                return this.costLField;
            }
            set {
                this.costLField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public claimStatusReplyClaimRecRequestValuesCostP[] costP {
            get {
                return this.costPField;
            }
            set {
                this.costPField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public claimStatusReplyClaimRecRequestValuesCostS[] costS {
            get {
                return this.costSField;
            }
            set {
                this.costSField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public claimStatusReplyClaimRecRequestValuesCostU[] costU {
            get {
                return this.costUField;
            }
            set {
                this.costUField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public claimStatusReplyClaimRecRequestValuesCostX01[] costX01 {
            get {
                return this.costX01Field;
            }
            set {
                this.costX01Field = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal custAmt {
            get {
                return this.custAmtField;
            }
            set {
                this.custAmtField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string custNo {
            get {
                return this.custNoField;
            }
            set {
                this.custNoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string custText {
            get {
                return this.custTextField;
            }
            set {
                this.custTextField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string damagePartNo {
            get {
                return this.damagePartNoField;
            }
            set {
                this.damagePartNoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string delCode {
            get {
                return this.delCodeField;
            }
            set {
                this.delCodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string demFactorL {
            get {
                return this.demFactorLField;
            }
            set {
                this.demFactorLField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string demFactorP {
            get {
                return this.demFactorPField;
            }
            set {
                this.demFactorPField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string demFactorS {
            get {
                return this.demFactorSField;
            }
            set {
                this.demFactorSField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string demFactorU {
            get {
                return this.demFactorUField;
            }
            set {
                this.demFactorUField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string demType {
            get {
                return this.demTypeField;
            }
            set {
                this.demTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string distrNationCode {
            get {
                return this.distrNationCodeField;
            }
            set {
                this.distrNationCodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string distrNo {
            get {
                return this.distrNoField;
            }
            set {
                this.distrNoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string elapsedTime {
            get {
                return this.elapsedTimeField;
            }
            set {
                this.elapsedTimeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string epsName {
            get {
                return this.epsNameField;
            }
            set {
                this.epsNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string failNo {
            get {
                return this.failNoField;
            }
            set {
                this.failNoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string failRepNo {
            get {
                return this.failRepNoField;
            }
            set {
                this.failRepNoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string failureCode {
            get {
                return this.failureCodeField;
            }
            set {
                this.failureCodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string fieldTestNo {
            get {
                return this.fieldTestNoField;
            }
            set {
                this.fieldTestNoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string forVehicle {
            get {
                return this.forVehicleField;
            }
            set {
                this.forVehicleField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string jobNo {
            get {
                return this.jobNoField;
            }
            set {
                this.jobNoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string localClaimCode {
            get {
                return this.localClaimCodeField;
            }
            set {
                this.localClaimCodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string locationCode {
            get {
                return this.locationCodeField;
            }
            set {
                this.locationCodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string maingroup {
            get {
                return this.maingroupField;
            }
            set {
                this.maingroupField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string maintCode {
            get {
                return this.maintCodeField;
            }
            set {
                this.maintCodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string manufCode {
            get {
                return this.manufCodeField;
            }
            set {
                this.manufCodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string mechanic {
            get {
                return this.mechanicField;
            }
            set {
                this.mechanicField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string mileage {
            get {
                return this.mileageField;
            }
            set {
                this.mileageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime mountDate {
            get {
                return this.mountDateField;
            }
            set {
                this.mountDateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool mountDateSpecified {
            get {
                return this.mountDateSpecifiedField;
            }
            set {
                this.mountDateSpecifiedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string mountMileage {
            get {
                return this.mountMileageField;
            }
            set {
                this.mountMileageField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string nationCode {
            get {
                return this.nationCodeField;
            }
            set {
                this.nationCodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime openDate {
            get {
                return this.openDateField;
            }
            set {
                this.openDateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool openDateSpecified {
            get {
                return this.openDateSpecifiedField;
            }
            set {
                this.openDateSpecifiedField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string priceList {
            get {
                return this.priceListField;
            }
            set {
                this.priceListField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string prodType {
            get {
                return this.prodTypeField;
            }
            set {
                this.prodTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string receptionist {
            get {
                return this.receptionistField;
            }
            set {
                this.receptionistField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string reconNo {
            get {
                return this.reconNoField;
            }
            set {
                this.reconNoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string refClaimNo {
            get {
                return this.refClaimNoField;
            }
            set {
                this.refClaimNoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string refNo {
            get {
                return this.refNoField;
            }
            set {
                this.refNoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string refText {
            get {
                return this.refTextField;
            }
            set {
                this.refTextField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime repDate {
            get {
                return this.repDateField;
            }
            set {
                this.repDateField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string repairCode {
            get {
                return this.repairCodeField;
            }
            set {
                this.repairCodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string sourceCode {
            get {
                return this.sourceCodeField;
            }
            set {
                this.sourceCodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string subgroup {
            get {
                return this.subgroupField;
            }
            set {
                this.subgroupField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string symptomCode {
            get {
                return this.symptomCodeField;
            }
            set {
                this.symptomCodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public claimStatusReplyClaimRecRequestValuesTimeStamp[] timeStamp {
            get {
                return this.timeStampField;
            }
            set {
                this.timeStampField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string timeStampCode {
            get {
                return this.timeStampCodeField;
            }
            set {
                this.timeStampCodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string userConf {
            get {
                return this.userConfField;
            }
            set {
                this.userConfField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string verCode {
            get {
                return this.verCodeField;
            }
            set {
                this.verCodeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string workOrdNo {
            get {
                return this.workOrdNoField;
            }
            set {
                this.workOrdNoField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string workshopText {
            get {
                return this.workshopTextField;
            }
            set {
                this.workshopTextField = value;
            }
        }
    }
}
