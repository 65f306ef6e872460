/*
 * Log categories for the survey integration: sending the survey is 1 and user authentication is 2.
 */
using System.ComponentModel;

namespace MelveLin.DTO.Models.SisLog
{
    public enum EnumListaOperacoesEnvioMbcvRennotia
    {
        [Description("Envio de pesquisa MBCV( Mercedes-Benz Cars e Vans )  da RENNOTIA")]     EnvioMbcvRennotia = 1,
        [Description("Autenticação do usuário MBCV( Mercedes-Benz Cars e Vans )  da RENNOTIA")]     AutenticaMbcvRennotia = 2,
    }
}
