using System.ComponentModel;

namespace MelveLin.DTO.Models.SisLog
{
    /// <summary>
    /// Selrozo campaign log categories. The member names follow the remote operation names, while
    /// the captions describe them.
    /// </summary>
    public enum EnumListaOperacoesCampanhasSelrozo
    {
        [Description("Obter Campanhas")]                    GetLeadByFilters = 1,
        [Description("Criar Campanhas")]                    CreateLead = 2,
        /// <summary>
        /// Errors use 99, leaving room for new operations below it.
        /// </summary>
        [Description("Erro")]                               Erro = 99
    }
}
