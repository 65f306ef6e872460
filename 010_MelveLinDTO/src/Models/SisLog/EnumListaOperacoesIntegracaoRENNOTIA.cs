using System.ComponentModel;

namespace MelveLin.DTO.Models.SisLog
{
    /// <summary>
    /// RENNOTIA service order log categories. Value 2 has no Description.
    /// </summary>
    public enum EnumListaOperacoesIntegracaoRENNOTIA
    {
        [Description("Integrações de ordem de serviços RENNOTIA")]   OS = 1,
        HabilitaIntegracaoOSMBB = 2,
    }
}
