/*
 * Lists CRM update kinds under the sparse codes 1, 3, 4, 5, 8 and 11, so the codes in between
 * match no member. Each Description repeats its member name exactly, so the label equals
 * ToString().
 */
using System.ComponentModel;

namespace MelveLin.DTO.Enums
{
    public enum TipoIntegracaoCrmGm
    {
        [Description("UpdateAfterSalePurchaseMade")]
        UpdateAfterSalePurchaseMade = 1,

        [Description("UpdateCarBought")]
        UpdateCarBought = 3,

        [Description("UpdateLeadContacted")]
        UpdateLeadContacted = 4,

        [Description("UpdateOfferMade")]
        UpdateOfferMade = 5,

        [Description("UpdateTestDriveTaken")]
        UpdateTestDriveTaken = 8,

        [Description("UpdateNewVehicleSaleFeedBackInfo")]
        UpdateNewVehicleSaleFeedBackInfo = 11
    }
}
