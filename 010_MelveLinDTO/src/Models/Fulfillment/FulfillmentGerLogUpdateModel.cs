/*
 * Declares an empty class with no properties, so an instance holds no data at all.
 */
namespace MelveLin.DTO.Models.Fulfillment
{
    public class FulfillmentGerLogUpdateModel
    {
    }
}
