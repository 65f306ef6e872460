/*
 * Holds one delivered car in an OrderDeliveryModelApi carInfos list. Its registration and sold
 * dates travel as strings, so System.Text.Json does no date parsing on them.
 */
namespace MelveLin.DTO.Models.Fabrica.PRIRALOR.RetailOrder;

public class CarInfoDeliveryModelApi
{
    [System.Text.Json.Serialization.JsonPropertyName("configureCode")]
    public string ConfigureCode { get; set; }

    [System.Text.Json.Serialization.JsonPropertyName("vin")]
    public string Vin { get; set; }

    [System.Text.Json.Serialization.JsonPropertyName("registrationNo")]
    public string RegistrationNo { get; set; }

    [System.Text.Json.Serialization.JsonPropertyName("registrationDate")]
    public string RegistrationDate { get; set; }

    [System.Text.Json.Serialization.JsonPropertyName("soldDate")]
    public string SoldDate { get; set; }
}
