/*
 * Order-status message with a header and a data area. The constructor creates both, so a new
 * request never has a null Header or DataArea. The OrderStatus and Shipments lists inside DataArea
 * stay null until assigned. Many string fields start as "", so they serialize as empty strings
 * rather than null. Each Shipments object starts with one empty line item.
 */
namespace MelveLin.DTO.Models.Parcerias
{
    public class RequestSendStatusOrder
    {
        /// <summary>
        /// Defaults to "cumpas". The lower-camel name is used as written unless a naming policy
        /// changes it.
        /// </summary>
        public string destinationTransactionSystem { get; set; } = "cumpas";
        /// <summary>
        /// Creating both parts here lets callers set header and data fields directly after new
        /// without null checks.
        /// </summary>
        public RequestSendStatusOrder()
        {
            DataArea = new SendStatusOrderArea();
            Header = new SendStatusOrderHeader();
        }
        public SendStatusOrderArea DataArea { get; set; }
        public SendStatusOrderHeader Header { get; set; }
    }

    public class SendStatusOrderHeader
    {
        public string Status { get; set; } = "";
        public string DealerCode { get; set; } = "";
        public string DistributorCode { get; set; } = "";
        public string ErpOrderID { get; set; } = "";
        public string ReturnCodeDescription { get; set; } = "";
        public string OrderId { get; set; } = "";
        /// <summary>
        /// Defaults to upper-case "APOLLO", while OrderStatusArea.ERPSystem defaults to "Apollo".
        /// Each is sent exactly as written.
        /// </summary>
        public string SourceSystem { get; set; } = "APOLLO";
    }

    public class SendStatusOrderArea
    {
        /// <summary>
        /// Both lists start null, and the constructor does not create them. Callers must assign
        /// them before adding entries.
        /// </summary>
        public List<OrderStatusArea> OrderStatus { get; set; }
        public List<Shipments> Shipments { get; set; }
    }

    public class OrderStatusArea
    {
        public string CorePrice { get; set; }
        public string DistributorCode { get; set; }
        public string Attribute2 { get; set; }
        /// <summary>
        /// Prices are doubles, RequestedQuantity is a double, and BackOrderedQuantity and
        /// ShippedQuantity are strings. Quantities take different forms in the same line.
        /// </summary>
        public double ListPrice { get; set; }
        public int LineNumber { get; set; }
        public string ConfirmationNumber { get; set; }
        public string OrderStatus { get; set; }
        public string CoreDescription { get; set; }
        public string CoreItemNumber { get; set; }
        public string Attribute1 { get; set; } = "";
        public string ConfirmedDeliveryDate { get; set; } = "";
        public string ERPOrderId { get; set; }
        public string ERPSystem { get; set; } = "Apollo";
        public int VATTax { get; set; }
        /// <summary>
        /// ShippingFees and AdditionalFees are preformatted strings with no leading zero. Their
        /// default decimal places differ: five here, six for AdditionalFees.
        /// </summary>
        public string ShippingFees { get; set; } = ".00000";
        public int LineId { get; set; }
        public string LineItem { get; set; }
        public string Comment { get; set; } = "";
        public string EstimatedShipDate { get; set; } = "";
        public string AdditionalFees { get; set; } = ".000000";
        public string IntegrationId { get; set; }
        public string OrderId { get; set; }
        public string PackageQuantity { get; set; }
        public string DealerCode { get; set; }
        public string BackOrderedQuantity { get; set; } = "";
        public double UnitPrice { get; set; }
        public double PercDisc { get; set; }
        public string OrderFutureDate { get; set; }
        public double TotalPrice { get; set; }
        public string PartDescription { get; set; }
        public string ShippedQuantity { get; set; } = "";
        public string ISCORE { get; set; } = "";
        public string DistComment { get; set; } = "";
        public bool ReturningCore { get; set; }
        public double RequestedQuantity { get; set; }
        public string CUMPASOrderNumber { get; set; } = "";
        public string LineFutureDate { get; set; }
        public string RegionCode { get; set; } = "";
    }

    public class Shipments
    {
        public string ShipNum { get; set; } = "";
        public string SubId { get; set; } = "";
        public string ShipFrom { get; set; } = "";
        public string TrackingNum { get; set; } = "";
        public string ShipDate { get; set; } = "";
        public string ShipVia { get; set; } = "";
        public string OrderId { get; set; } = "";
        public string PackListNum { get; set; } = "";
        public string InvoiceNum { get; set; } = "";
        /// <summary>
        /// The new shipment already holds one empty ShipmentLineItem. Calling Add produces two
        /// lines, so assigning a fresh list is needed to replace it.
        /// </summary>
        public Shipments()
        {
            ShipmentLines = new List<ShipmentLineItem>() { new ShipmentLineItem() };
        }
        public List<ShipmentLineItem> ShipmentLines { get; set; }
    }

    public class ShipmentLineItem
    {
        public string Qty { get; set; } = "";
        public string LineItem { get; set; } = "";
    }
}
