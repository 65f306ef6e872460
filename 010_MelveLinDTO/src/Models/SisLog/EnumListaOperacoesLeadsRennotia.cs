using System.ComponentModel;

namespace MelveLin.DTO.Models.SisLog
{
    /// <summary>
    /// RENNOTIA lead log categories. Obtaining (1) and recovering (2) are logged separately.
    /// </summary>
    public enum EnumListaOperacoesLeadsRennotia
    {
        [Description("Obter Leads")]                    ObterLeads = 1,
        [Description("Recuperar Leads")]                RecuperarLeads = 2,
    }
}
