namespace MelveLin.DTO.Models.Fulfillment
{
    public class FulfillmentRespostaApi
    {
    }
}
