/*
 * Empty type with no members; an instance carries no fields at all.
 */
namespace MelveLin.DTO.Requests.BeltaroPromo.Motor
{
    public class BeltaroPromoMessageLoyaltycardVoid
    {
    }
}
