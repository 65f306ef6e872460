/*
 * Inventory query message. The Header names the sender (message id, service, sender id) and the
 * target. The DataArea carries dealer and distributor identity, locale and region, the locations
 * to check and the parts asked for. Every value, quantities included, is a string, so callers
 * format numbers before sending.
 */
namespace MelveLin.DTO.Models.Parcerias
{
    public class GetInventoryModelRequest
    {
        public HeaderRequest Header { get; set; }

        public DataAreaRequest DataArea { get; set; }
    }

    public class DataAreaRequest
    {
        public string DistributorCode { get; set; }

        public string DealerCode { get; set; }

        public string CompanyId { get; set; }

        public string DivisionId { get; set; }

        public string Locale { get; set; }

        public string RegionCode { get; set; }

        public string DealerStatus { get; set; }
        /// <summary>
        /// One entry per location to query. Only Location is set.
        /// </summary>
        public List<InventoryInfoRequest> InventoryInfo { get; set; }

        public InventoryPartNumbers PartNumbers { get; set; }
    }

    public class InventoryInfoRequest
    {
        public string Location { get; set; }
    }

    public class InventoryPartNumbers
    {
        /// <summary>
        /// Parts sit under a PartNumbers wrapper, which yields "PartNumbers": {"Part": [...]}
        /// rather than a bare array.
        /// </summary>
        public List<Part> Part { get; set; }
    }

    public class Part
    {
        public string PartNumber { get; set; }

        public string LineId { get; set; }

        public string LineNumber { get; set; }

        /// <summary>
        /// Sent as text, so a quantity of 5 is written "5".
        /// </summary>
        public string RequestedQuantity { get; set; }

        public string OrderType { get; set; }
    }
    public class HeaderRequest
    {
        public Sender Sender { get; set; }
        public Target Target { get; set; }
    }

    public class Sender
    {
        public string MessageID { get; set; }
        public string ServiceName { get; set; }
        public string SenderID { get; set; }
    }

    public class Target
    {
        public string TargetID { get; set; }
    }
}
