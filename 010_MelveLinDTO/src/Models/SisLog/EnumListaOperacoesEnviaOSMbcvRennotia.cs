/*
 * Service order log categories; value 2, HabilitaIntegracaoOSMbcvRennotia, carries no Description
 * attribute, unlike value 1.
 */
using System.ComponentModel;

namespace MelveLin.DTO.Models.SisLog
{
    public enum EnumListaOperacoesEnviaOSMbcvRennotia
    {
        [Description("Integrações de ordem de serviços MBCV( Mercedes-Benz Cars e Vans )  da RENNOTIA")]     OS = 1,
        HabilitaIntegracaoOSMbcvRennotia = 2,
    }
}
