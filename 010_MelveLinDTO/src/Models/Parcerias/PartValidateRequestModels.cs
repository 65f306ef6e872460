/*
 * Request body for validating a batch of parts for a dealer: a sender/target header and a data
 * area that adds the region, the dealer status, the inventory locations to check and the parts to
 * validate. Each PartsValidateRequestModel carries its line identity and requested quantity as
 * strings, so numbers arrive as text and must be parsed before any arithmetic.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Parcerias
{
    public class PartValidateRequestModel
    {
        // Level 1
        public PartValidateHeaderArea Header { get; set; }
        // Level 1
        public PartValidateDataAreaModel DataArea { get; set; }
    }
    public class PartValidateHeaderArea
    {
        // Level 2
        public PartValidateSenderModel Sender { get; set; }
        // Level 2
        public PartValidateTargetModel Target { get; set; }
    }
    public class PartValidateSenderModel
    {
        // Level 3
        public string MessageID { get; set; }
        public string ServiceName { get; set; }
        public string SenderID { get; set; }
    }
    public class PartValidateTargetModel
    {
        // Level 3
        public string TargetID { get; set; }
    }
    public class PartValidateDataAreaModel
    {
        // Level 0
        public string DistributorCode { get; set; }
        public string DealerCode { get; set; }
        public string CompanyId { get; set; }
        public string DivisionId { get; set; }
        public string Locale { get; set; }
        public string RegionCode { get; set; }
        public string DealerStatus { get; set; }
        /// <summary>
        /// One entry per location to check; each InventoryInfoRequestModel holds only a location
        /// code.
        /// </summary>
        public List<InventoryInfoRequestModel> InventoryInfo { get; set; }
        public PartNumbersValidateModel PartNumbers { get; set; }
    }
    public class InventoryInfoRequestModel
    {
        // Level 1
        public string Location { get; set; }
    }
    /// <summary>
    /// This wrapper places the list of parts at PartNumbers.Part in the data area, one element per
    /// part line.
    /// </summary>
    public class PartNumbersValidateModel
    {
        // Level 1
        public List<PartsValidateRequestModel> Part { get; set; }
    }
    public class PartsValidateRequestModel
    {
        // Level 2
        public string PartNumber { get; set; }
        public string LineId { get; set; }
        public string LineNumber { get; set; }
        public string RequestedQuantity { get; set; }
        public string OrderType { get; set; }
    }
}
