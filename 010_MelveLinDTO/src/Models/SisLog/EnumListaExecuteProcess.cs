/*
 * Log category list with one member, Geral, numbered 1.
 */
using System.ComponentModel;

namespace MelveLin.DTO.Models.SisLog
{
    public enum EnumListaExecuteProcess
    {
        [Description("Operações gerais")]       Geral = 1,
    }
}
