/*
 * Holds the configure code, volume and invoice unit price of a car, all as strings, so numbers
 * must be formatted as text before serialization.
 */
namespace MelveLin.DTO.Models.Fabrica.PRIRALOR.RetailOrder;

public class CarInfoModelApi
{
    [System.Text.Json.Serialization.JsonPropertyName("configureCode")]
    public string ConfigureCode { get; set; }

    [System.Text.Json.Serialization.JsonPropertyName("vehicleVolume")]
    public string VehicleVolume { get; set; }

    [System.Text.Json.Serialization.JsonPropertyName("invoiceUnitPrice")]
    public string InvoiceUnitPrice { get; set; }
}
