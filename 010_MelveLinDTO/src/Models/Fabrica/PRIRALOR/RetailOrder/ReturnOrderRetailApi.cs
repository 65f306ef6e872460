namespace MelveLin.DTO.Models.Fabrica.PRIRALOR.RetailOrder;

/// <summary>
/// PRIRALOR reply that pairs its own order number with the retail order number.
/// </summary>
public class ReturnOrderRetailApi
{
    [System.Text.Json.Serialization.JsonPropertyName("orderNo")]
    public string OrderNo { get; set; }

    [System.Text.Json.Serialization.JsonPropertyName("retailOrderNo")]
    public string RetailOrderNo { get; set; }
}
