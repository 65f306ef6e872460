/*
 * Log categories for token retrieval 1, SMART queries 2 and receivables 3.
 */
using System.ComponentModel;

namespace MelveLin.DTO.Models.SisLog
{
    public enum EnumListaOperacoesDeps
    {
        [Description("Obter o token")]      Token = 1,
        [Description("Consultas SMART")]    Consultas = 2,
        [Description("Contas Receber")]     ContasReceber = 3,
    }
}
