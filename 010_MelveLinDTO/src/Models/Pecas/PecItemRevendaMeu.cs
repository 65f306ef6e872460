/*
 * Adds no members, so it has exactly the shape of PecItemRevendaBaseModel.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecItemRevendaMeu : PecItemRevendaBaseModel
    {
    }
}
