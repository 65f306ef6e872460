/*
 * Empty class with no members; it carries no data.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class ReshopCustomerRequestModel
    {
    }
}
