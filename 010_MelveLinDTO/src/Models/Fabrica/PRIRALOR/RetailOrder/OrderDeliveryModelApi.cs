/*
 * Maps a PRIRALOR delivery: one retail order number, its delivery and invoice data, and the list
 * of delivered cars.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Fabrica.PRIRALOR.RetailOrder;

public class OrderDeliveryModelApi
{
    [System.Text.Json.Serialization.JsonPropertyName("retailOrderNo")]
    public string RetailOrderNo { get; set; }

    [System.Text.Json.Serialization.JsonPropertyName("deliveryDate")]
    public string DeliveryDate { get; set; }

    [System.Text.Json.Serialization.JsonPropertyName("invoiceNo")]
    public string InvoiceNo { get; set; }

    [System.Text.Json.Serialization.JsonPropertyName("invoiceDate")]
    public string InvoiceDate { get; set; }

    /// <summary>
    /// The JSON key carInfos binds to CarInfoDelivery only through this attribute, and when the key
    /// is absent the list stays null.
    /// </summary>
    [System.Text.Json.Serialization.JsonPropertyName("carInfos")]
    public List<CarInfoDeliveryModelApi> CarInfoDelivery { get; set; }
}
