/*
 * Log categories for API data updates 1 and invoice data sends 2.
 */
using System.ComponentModel;

namespace MelveLin.DTO.Models.SisLog
{
    public enum EnumListaOperacoesMovisis
    {
        [Description("Atualiza Dados API")]         API = 1,
        [Description("Envia Dados Nota Fiscal")]      EnviaDadosNF = 2,
    }
}
