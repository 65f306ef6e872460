/*
 * Request body for an order status query: a header naming the sender (message ID, service name,
 * sender ID) and the target, and a data area with the distributor, dealer, region, company,
 * division and order identifiers used to look up the order. None of the nested objects is created
 * by default, so a caller sets Header, DataArea, Sender and Target before filling them.
 */
using System.Xml.Serialization;

namespace MelveLin.DTO.Models.Parcerias
{
    public class OrderStatusRequest
    {
        // Level 1
        public HeaderOrderStatusRequest Header { get; set; }
        // Level 1
        public DataAreaOrderStatusRequest DataArea { get; set; }
    }

    public class DataAreaOrderStatusRequest
    {
        // Level 0
        public string DistributorCode { get; set; }
        public string DealerCode { get; set; }
        // Level 0
        public string RegionCode { get; set; }
        public string CUMPASOrderNumber { get; set; }
        public string ERPOrderId { get; set; }

        public string CompanyId { get; set; }
        public string DivisionId { get; set; }
    }

    public class HeaderOrderStatusRequest
    {
        // Level 2
        public SenderOrderStatusRequest Sender { get; set; }
        // Level 2
        public TargetOrderStatusRequest Target { get; set; }
    }

    public class SenderOrderStatusRequest
    {
        // Level 3
        public string MessageID { get; set; }
        public string ServiceName { get; set; }
        public string SenderID { get; set; }
    }

    public class TargetOrderStatusRequest
    {
        // Level 3
        public string TargetID { get; set; }
    }
}
