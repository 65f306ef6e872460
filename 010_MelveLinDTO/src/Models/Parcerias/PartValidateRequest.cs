/*
 * Request body for a single-part search, with the same sender/target header shape as the other
 * requests and a data area naming the distributor, dealer, company, division and locale. The part
 * to look up sits two levels down, at DataArea.PartNumbers.Part, and is a single PartRequestModel,
 * so each request carries one part number.
 */
namespace MelveLin.DTO.Models.Parcerias
{
    public class PartSearchRequestModel
    {
        // Level 1
        public PartSearchHeaderReqModel Header { get; set; }
        // Level 1
        public PartSearchAreaRequestModel DataArea { get; set; }
    }
    public class PartSearchHeaderReqModel
    {
        // Level 2
        public PartSearchReqSenderModel Sender { get; set; }
        // Level 2
        public PartSearchReqTargetModel Target { get; set; }
    }
    public class PartSearchReqSenderModel
    {
        // Level 3
        public string MessageID { get; set; }
        public string ServiceName { get; set; }
        public string SenderID { get; set; }
    }
    public class PartSearchReqTargetModel
    {
        // Level 3
        public string TargetID { get; set; }
    }
    public class PartSearchAreaRequestModel
    {
        // Level 0
        public string DistributorCode { get; set; }
        public string DealerCode { get; set; }
        public string CompanyId { get; set; }
        public string DivisionId { get; set; }
        public string Locale { get; set; }
        /// <summary>
        /// PartNumbers wraps one Part object rather than a list, unlike PartValidateDataAreaModel,
        /// whose PartNumbers carries a list of parts.
        /// </summary>
        public PartNumbersSearch PartNumbers { get; set; }
    }

    public class PartNumbersSearch
    {
        // Level 1
        public PartRequestModel Part { get; set; }
    }
    public class PartRequestModel
    {
        // Level 2
        public string PartNumber { get; set; }
        public string Attribute1 { get; set; }
        public string Attribute2 { get; set; }
    }
}
