/*
 * Request envelope for shipment info. A header names the sender, message and target, and a data
 * area carries the dealer and distributor codes, company, division, locale and two free
 * attributes.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Parcerias
{
    public class ShipmentInfoModelRequest
    {
        public ShipmentInfoRequestHeader Header { get; set; }
        public ShipmentInfoRequestDataArea DataArea { get; set; }
    }
    public class ShipmentInfoRequestHeader
    {
        public ShipmentInfoRequestHeaderSender Sender { get; set; }
        public ShipmentInfoRequestHeaderTarget Target { get; set; }
    }
    public class ShipmentInfoRequestHeaderSender
    {
        public string MessageID { get; set; }
        public string ServiceName { get; set; }
        public string SenderID { get; set; }
    }
    public class ShipmentInfoRequestHeaderTarget
    {
        public string TargetID { get; set; }
    }
    public class ShipmentInfoRequestDataArea
    {
        public string DistributorCode { get; set; }
        /// <summary>
        /// DataAnnotations Required only takes effect where a validator or model binding checks it;
        /// plain deserialization accepts a missing value.
        /// </summary>
        [Required]
        public string DealerCode { get; set; }
        public string CompanyId { get; set; }
        public string DivisionId { get; set; }
        public string Locale { get; set; }
        public string IntegrationId { get; set; }
        public string Attribute1 { get; set; }
        public string Attribute2 { get; set; }
    }
}
