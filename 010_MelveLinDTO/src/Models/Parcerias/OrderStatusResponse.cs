/*
 * Shapes of an order status reply: a Header carrying dealer, distributor and order identifiers
 * with a status and return-code description, and a DataArea holding one status entry per order
 * line plus a list of shipments. Each Shipment groups ShipmentLine items that point back to an
 * order line through LineItem and give the quantity as text. Nested objects and lists have no
 * initializers, so the code that builds a reply creates each one before filling it.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace MelveLin.DTO.Models.Parcerias
{
    // OBS: NÃO ALTERE OS "HEADER" E O "DATAAREA", PODERA CAUSAR ALGUMA ESPÉCIE DE PROBLEMA
    public class OrderStatusResponse
    {
        // Level 1
        public OrderHeader Header { get; set; }
        public DataAreaOrderStatus DataArea { get; set; }
    }

    public class DataAreaOrderStatus
    {
        // Level 0
        public List<LineStatusOrderStatus> OrderStatus { get; set; }
        /// <summary>
        /// Both lists start null; a reply without shipments needs Shipments assigned before any
        /// item can be added.
        /// </summary>
        public List<Shipment> Shipments { get; set; }
    }

    /// O Distributor quem pode mandar para o DMS respondendo o pedido capturado, aguardando o mesmo.
    /// É o modelo de status de pedido que DMS envia para Fábrica
    public class LineStatusOrderStatus
    {
        /// <summary>
        /// IntegrationId and OrderId are ints here, while OrderHeader.OrderId and Shipment.OrderId
        /// are strings, so copying between them needs a conversion.
        /// </summary>
        public int IntegrationId { get; set; }
        public int OrderId { get; set; }
        public string OrderStatus { get; set; }
        public string DistributorCode { get; set; }
        public string DealerCode { get; set; }
        public string ERPOrderId { get; set; }
        public string LineItem { get; set; }
        public string Comment { get; set; }
        public string DistComment { get; set; }
        public string Attribute1 { get; set; }
        public string ProductCode { get; set; }
        public string PartDescription { get; set; }
        public int RequestedQuantity { get; set; }
        public int LineNumber { get; set; }
        public string LineId { get; set; }
        public double UnitPrice { get; set; }
        public double TotalPrice { get; set; }
        public int PackageQuantity { get; set; }
        /// <summary>
        /// Shipped and back-ordered quantities are strings, unlike RequestedQuantity and
        /// PackageQuantity, which are ints.
        /// </summary>
        public string ShippedQuantity { get; set; }
        public string BackOrderedQuantity { get; set; }
        public bool ReturningCore { get; set; }
        /// <summary>
        /// CoreItemNumber and CorePrice are typed as object, so they accept a value of any type,
        /// including null.
        /// </summary>
        public object CoreItemNumber { get; set; }
        public string CoreDescription { get; set; }
        public object CorePrice { get; set; }
        public int Attribute2 { get; set; }
        public double ListPrice { get; set; }
        public int ConfirmationNumber { get; set; }
        public string ConfirmedDeliveryDate { get; set; }
        public string ERPSystem { get; set; }
        /// <summary>
        /// From here down the strings are declared nullable and may be left unset for a line.
        /// </summary>
        public string? ShippingFees { get; set; }
        public string? VATTax { get; set; }
        public string? EstimatedShipDate { get; set; }
        public string? AdditionalFees { get; set; }
        public string? PercDisc { get; set; }
        public string? OrderFutureDate { get; set; }
        public string? LineFutureDate { get; set; }

    }

    public class OrderHeader
    {
        public string DealerCode { get; set; }
        public string DistributorCode { get; set; }
        public string ERPOrderId { get; set; }
        public string OrderId { get; set; }
        public string Status { get; set; }
        /// <summary>
        /// Status and ReturnCodeDescription describe the reply as a whole; each line's own status
        /// is held in LineStatusOrderStatus.OrderStatus.
        /// </summary>
        public string ReturnCodeDescription { get; set; }

    }

    /// Modelo de envio do shipment (Ultimo status dentro da venda)
    public class Shipment
    {
        public string OrderId { get; set; }
        public string ShipNum { get; set; }
        public string ShipDate { get; set; }
        public string ShipFrom { get; set; }
        public string PackListNum { get; set; }
        public string SubID { get; set; }
        public string ShipVia { get; set; }
        public string TrackingNum { get; set; }
        /// <summary>
        /// InvoiceNum is typed as object, like the core fields in the line status, so it takes a
        /// value of any type.
        /// </summary>
        public object InvoiceNum { get; set; }
        public List<ShipmentLine> ShipmentLines { get; set; }
    }
    public class ShipmentLine
    {
        /// <summary>
        /// This is the only constructor, so every ShipmentLine created in code has both values set,
        /// for example new ShipmentLine("2", "1") for two units of line item "1".
        /// </summary>
        public ShipmentLine(string qty, string lineItem)
        {
            Qty = qty;
            LineItem = lineItem;
        }

        public string Qty { get; set; }
        public string LineItem { get; set; }
    }
}
