// Part of the generated WCF client "EduClawServiceReference" (CLAW warranty service, interface version 5.0)
// that is missing from the repository, the WSDL not being here: the message contracts of IService5_0, the
// claimRequest data contracts sent by SaveClaimData and the replies the callers read, written from the callers
// (ScaClawCampanhasService, ScaIntegracaoClawService, ScaDadosGarantiaClawService, ScaUsuarioClawService).
// The data contracts that were kept (camp, campReply, claimStatus, claimStatusReply, passwordRequest,
// tokenRequest...) stay in the files beside this one; IService5_0.cs holds the contract and Service5_0Client.
// It stays in this part, not in stubs/, because these messages carry the data contracts built here.
using System;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace EduClawServiceReference
{
    /// <summary>
    /// Name and Namespace fix the XML type the service expects; the C# class name does not appear
    /// on the wire, so a class can be renamed without touching the XML, but these attribute values
    /// cannot change without changing the contract. The same holds for every [DataContract] below.
    /// </summary>
    [DataContract(Name = "claimRequest", Namespace = "http://www.claw.ixrano.com/clawapi")]
    public class claimRequest
    {
        /// <summary>
        /// With no Name on [DataMember], each property name is used as the XML element name, so
        /// renaming a property here changes what is sent. Each array element is one claim record,
        /// so one SaveClaimData call can carry several claims.
        /// </summary>
        [DataMember] public claimRequestClaimRec[] claimRec { get; set; }
        [DataMember] public string interfaceVersion { get; set; }
    }

    /// <summary>
    /// With no Order on the [DataMember] attributes, DataContractSerializer writes members in
    /// alphabetical order of their names, not in declaration order, so moving a property in this
    /// class leaves the XML unchanged while renaming one may move its element.
    /// </summary>
    [DataContract(Name = "claimRequestClaimRec", Namespace = "http://www.claw.ixrano.com/clawapi")]
    public class claimRequestClaimRec
    {
        /// <summary>
        /// DateTime cannot be null, so a date that was never set is DateTime.MinValue rather than
        /// missing, and it is serialized like any real date.
        /// </summary>
        [DataMember] public DateTime bookDate { get; set; }
        /// <summary>
        /// The Specified flags carry no [DataMember], so they are outside this data contract;
        /// DataContractSerializer neither writes nor reads them, and nothing in this class ties
        /// them to the dates.
        /// </summary>
        public bool bookDateSpecified { get; set; }
        [DataMember] public string campNo { get; set; }
        [DataMember] public string chassiNo { get; set; }
        [DataMember] public string claimType { get; set; }
        /// <summary>
        /// One object per claim record, not an array, so the five values of
        /// claimRequestClaimRecClawValues are given once for the whole claim.
        /// </summary>
        [DataMember] public claimRequestClaimRecClawValues clawValues { get; set; }
        [DataMember] public string complMgCode { get; set; }
        [DataMember] public DateTime complainDate { get; set; }
        public bool complainDateSpecified { get; set; }
        [DataMember] public string contractWorkshop { get; set; }
        /// <summary>
        /// The five cost lists have different element types; EmitDefaultValue is left at its
        /// default, so a null list is written as a nil element rather than left out.
        /// </summary>
        [DataMember] public claimRequestClaimRecCostL[] costL { get; set; }
        [DataMember] public claimRequestClaimRecCostP[] costP { get; set; }
        [DataMember] public claimRequestClaimRecCostS[] costS { get; set; }
        [DataMember] public claimRequestClaimRecCostU[] costU { get; set; }
        [DataMember] public claimRequestClaimRecCostX01[] costX01 { get; set; }
        /// <summary>
        /// decimal has no null, so an amount that was never set goes out as 0.
        /// </summary>
        [DataMember] public decimal custAmt { get; set; }
        public bool custAmtSpecified { get; set; }
        [DataMember] public string custNo { get; set; }
        [DataMember] public string custText { get; set; }
        [DataMember] public string damagePartNo { get; set; }
        [DataMember] public string delCode { get; set; }
        [DataMember] public string demFactorL { get; set; }
        [DataMember] public string demFactorP { get; set; }
        [DataMember] public string demFactorS { get; set; }
        [DataMember] public string demFactorU { get; set; }
        [DataMember] public string demType { get; set; }
        [DataMember] public string distrNationCode { get; set; }
        [DataMember] public string distrNo { get; set; }
        [DataMember] public string elapsedTime { get; set; }
        [DataMember] public string epsName { get; set; }
        [DataMember] public string failRepNo { get; set; }
        [DataMember] public string failureCode { get; set; }
        [DataMember] public string fieldTestNo { get; set; }
        [DataMember] public string forVehicle { get; set; }
        [DataMember] public string localClaimCode { get; set; }
        [DataMember] public string locationCode { get; set; }
        [DataMember] public string maingroup { get; set; }
        [DataMember] public string maintCode { get; set; }
        [DataMember] public string manufCode { get; set; }
        [DataMember] public string mechanic { get; set; }
        /// <summary>
        /// mileage and mountMileage are strings, so their number format is passed through unchanged
        /// and nothing here checks it.
        /// </summary>
        [DataMember] public string mileage { get; set; }
        [DataMember] public DateTime mountDate { get; set; }
        public bool mountDateSpecified { get; set; }
        [DataMember] public string mountMileage { get; set; }
        [DataMember] public string nationCode { get; set; }
        [DataMember] public DateTime openDate { get; set; }
        public bool openDateSpecified { get; set; }
        [DataMember] public string priceList { get; set; }
        [DataMember] public string prodType { get; set; }
        [DataMember] public string receptionist { get; set; }
        [DataMember] public string refClaimNo { get; set; }
        [DataMember] public string refNo { get; set; }
        [DataMember] public string refText { get; set; }
        /// <summary>
        /// repDate is the only date here without a Specified companion.
        /// </summary>
        [DataMember] public DateTime repDate { get; set; }
        [DataMember] public string repairCode { get; set; }
        [DataMember] public string sourceCode { get; set; }
        [DataMember] public string subgroup { get; set; }
        [DataMember] public string symptomCode { get; set; }
        /// <summary>
        /// Start and stop times are strings, not DateTime, so their format is whatever the caller
        /// supplies.
        /// </summary>
        [DataMember] public claimRequestClaimRecTimeStamp[] timeStamp { get; set; }
        [DataMember] public string timeStampCode { get; set; }
        [DataMember] public string userConf { get; set; }
        [DataMember] public string verCode { get; set; }
        [DataMember] public string workOrdNo { get; set; }
        [DataMember] public string workshopText { get; set; }
    }

    [DataContract(Name = "claimRequestClaimRecClawValues", Namespace = "http://www.claw.ixrano.com/clawapi")]
    public class claimRequestClaimRecClawValues
    {
        [DataMember] public string campType { get; set; }
        [DataMember] public string dmsRefNo { get; set; }
        [DataMember] public string password { get; set; }
        [DataMember] public string startClaiming { get; set; }
        [DataMember] public string username { get; set; }
    }

    /// <summary>
    /// A labour line: qty is a string here and in claimRequestClaimRecCostP, while the hour count
    /// of claimRequestClaimRecCostU is a decimal.
    /// </summary>
    [DataContract(Name = "claimRequestClaimRecCostL", Namespace = "http://www.claw.ixrano.com/clawapi")]
    public class claimRequestClaimRecCostL
    {
        [DataMember] public string extRowId { get; set; }
        [DataMember] public string opCode { get; set; }
        [DataMember] public string qty { get; set; }
    }

    [DataContract(Name = "claimRequestClaimRecCostP", Namespace = "http://www.claw.ixrano.com/clawapi")]
    public class claimRequestClaimRecCostP
    {
        [DataMember] public string assortmentCode { get; set; }
        [DataMember] public string extRowId { get; set; }
        [DataMember] public string partNo { get; set; }
        [DataMember] public string qty { get; set; }
    }

    [DataContract(Name = "claimRequestClaimRecCostS", Namespace = "http://www.claw.ixrano.com/clawapi")]
    public class claimRequestClaimRecCostS
    {
        /// <summary>
        /// Both the nested descr, which holds only codeId, and the free-text description are
        /// members, so either or both can be filled, and both are serialized whether null or not.
        /// </summary>
        [DataMember] public claimRequestClaimRecCostSDescr descr { get; set; }
        [DataMember] public string description { get; set; }
        [DataMember] public string extRowId { get; set; }
        /// <summary>
        /// As with custAmt, an unset decimal goes out as 0.
        /// </summary>
        [DataMember] public decimal spCostAmt { get; set; }
        [DataMember] public string typeSpecCode { get; set; }
    }

    /// <summary>
    /// Same shape as claimRequestClaimRecCostUDescr, but its own Name makes it a distinct XML type,
    /// so the two cannot be swapped.
    /// </summary>
    [DataContract(Name = "claimRequestClaimRecCostSDescr", Namespace = "http://www.claw.ixrano.com/clawapi")]
    public class claimRequestClaimRecCostSDescr
    {
        [DataMember] public string codeId { get; set; }
    }

    [DataContract(Name = "claimRequestClaimRecCostU", Namespace = "http://www.claw.ixrano.com/clawapi")]
    public class claimRequestClaimRecCostU
    {
        [DataMember] public claimRequestClaimRecCostUDescr descr { get; set; }
        [DataMember] public string description { get; set; }
        [DataMember] public string extRowId { get; set; }
        [DataMember] public decimal noOfHours { get; set; }
    }

    [DataContract(Name = "claimRequestClaimRecCostUDescr", Namespace = "http://www.claw.ixrano.com/clawapi")]
    public class claimRequestClaimRecCostUDescr
    {
        [DataMember] public string codeId { get; set; }
    }

    [DataContract(Name = "claimRequestClaimRecCostX01", Namespace = "http://www.claw.ixrano.com/clawapi")]
    public class claimRequestClaimRecCostX01
    {
        /// <summary>
        /// Here descr is a plain string, unlike the nested descr objects of the CostS and CostU
        /// lines; travel distance and time are decimals and default to 0.
        /// </summary>
        [DataMember] public string descr { get; set; }
        [DataMember] public string extRowId { get; set; }
        [DataMember] public decimal travelDist { get; set; }
        [DataMember] public decimal travelTime { get; set; }
    }

    [DataContract(Name = "claimRequestClaimRecTimeStamp", Namespace = "http://www.claw.ixrano.com/clawapi")]
    public class claimRequestClaimRecTimeStamp
    {
        /// <summary>
        /// StartTime begins with a capital letter while stopTime does not; since element names
        /// follow property names exactly, both spellings must stay as written.
        /// </summary>
        [DataMember] public string StartTime { get; set; }
        [DataMember] public string stopTime { get; set; }
    }

    /// <summary>Reply of SaveClaimData: one record per claim sent, with its result code and description.</summary>
    [DataContract(Name = "claimRequestReply", Namespace = "http://www.claw.ixrano.com/clawapi")]
    public class claimRequestReply
    {
        [DataMember] public claimRequestReplyClaimRec[] claimRec { get; set; }
        [DataMember] public string interfaceVersion { get; set; }
    }

    /// <summary>
    /// Both fields are strings; nothing in this class interprets resultCode, so any meaning given
    /// to its values lies with the code that reads the reply.
    /// </summary>
    [DataContract(Name = "claimRequestReplyClaimRec", Namespace = "http://www.claw.ixrano.com/clawapi")]
    public class claimRequestReplyClaimRec
    {
        [DataMember] public string description { get; set; }
        [DataMember] public string resultCode { get; set; }
    }

    /// <summary>Reply of GetSSOToken.</summary>
    [DataContract(Name = "tokenRequestReply", Namespace = "http://www.claw.ixrano.com/clawapi")]
    public class tokenRequestReply
    {
        /// <summary>
        /// The element name is taken exactly from SSOToken, capitals included.
        /// </summary>
        [DataMember] public string SSOToken { get; set; }
        [DataMember] public string description { get; set; }
        [DataMember] public string interfaceVersion { get; set; }
        [DataMember] public string resultCode { get; set; }
    }

    /// <summary>
    /// IsWrapped with WrapperName puts the body inside a ChangePassword element in the tempuri
    /// namespace, and the service locates the body by that element, so WrapperName and
    /// WrapperNamespace must stay as the service defines them. Every message contract below follows
    /// this pattern.
    /// </summary>
    [MessageContract(WrapperName = "ChangePassword", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class ChangePasswordRequest
    {
        /// <summary>
        /// The field name becomes the element name inside the wrapper, and Order 0 makes it the
        /// first and only child; a rename changes the message.
        /// </summary>
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public passwordRequest request;
    }

    [MessageContract(WrapperName = "ChangePasswordResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class ChangePasswordResponse
    {
        /// <summary>
        /// The reply object is read from the child element named after this field, so the name must
        /// match what the service sends.
        /// </summary>
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public passwordRequestReply ChangePasswordResult;
    }

    [MessageContract(WrapperName = "GetCampaignDetails", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class GetCampaignDetailsRequest
    {
        /// <summary>
        /// The field name campagin is the element name on the wire, so it keeps this exact
        /// spelling.
        /// </summary>
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public camp campagin;
    }

    [MessageContract(WrapperName = "GetCampaignDetailsResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class GetCampaignDetailsResponse
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public campReply GetCampaignDetailsResult;
    }

    [MessageContract(WrapperName = "GetClaimData", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class GetClaimDataRequest
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public claimStatus claim;
    }

    [MessageContract(WrapperName = "GetClaimDataResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class GetClaimDataResponse
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public claimStatusReply GetClaimDataResult;
    }

    [MessageContract(WrapperName = "GetSSOToken", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class GetSSOTokenRequest
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public tokenRequest request;
    }

    [MessageContract(WrapperName = "GetSSOTokenResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class GetSSOTokenResponse
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public tokenRequestReply GetSSOTokenResult;
    }

    /// <summary>IsAlive takes no body; no caller reads its reply, so the reply wrapper has no members here.</summary>
    [MessageContract(WrapperName = "IsAlive", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class IsAliveRequest
    {
    }

    /// <summary>
    /// Has no members, so nothing from the reply body is mapped to fields; the wrapper element name
    /// and namespace are all this contract defines.
    /// </summary>
    [MessageContract(WrapperName = "IsAliveResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class IsAliveResponse
    {
    }

    /// <summary>
    /// The whole claimRequest, with all its claim records and cost lines, travels as the single
    /// body member of this wrapper.
    /// </summary>
    [MessageContract(WrapperName = "SaveClaimData", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class SaveClaimDataRequest
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public claimRequest claim;
    }

    /// <summary>
    /// Reply wrapper of SaveClaimData; like the request, its element name and namespace must match
    /// what the service sends.
    /// </summary>
    [MessageContract(WrapperName = "SaveClaimDataResponse", WrapperNamespace = "http://tempuri.org/", IsWrapped = true)]
    public class SaveClaimDataResponse
    {
        [MessageBodyMember(Namespace = "http://tempuri.org/", Order = 0)]
        public claimRequestReply SaveClaimDataResult;
    }
}
