/*
 * Log categories by originating system, 1 to 9, each captioned with that system's name; no member
 * has 0, so an unset field matches none of them.
 */
using System.ComponentModel;

namespace MelveLin.DTO.Models.SisLog
{
    public enum EnumListaOperacoesIHM
    {
        [Description("MelveLin")]                                                MelveLin = 1,
        [Description("AutoShop")]                                               AutoShop = 2,
        [Description("VEP")]                                                    Vep = 3,
        [Description("FAA")]                                                    FAA = 4,
        [Description("Apollo")]                                                 Apollo = 5,
        [Description("Bravos")]                                                 Bravos = 6,
        [Description("Mobile")]                                                 Mobile = 7,
        /// <summary>
        /// As their captions show, values 8 and 9 are integrations, unlike the applications at 1 to
        /// 7.
        /// </summary>
        [Description("Integração Datamart Obvavex")]                              IntegracaoDatamartObvavex = 8,
        [Description("Integração Sales Force Hyundai")]                         IntegracaoSalesForceHyundai = 9
    }
}
