/*
 * Declares a class with no members, so an instance carries no data and serializes as an empty
 * object.
 */
namespace MelveLin.DTO.Models.Fulfillment
{
    public class FulfillmentGerLogModel
    {
    }
}
