/*
 * Comlink log categories with one member, general operations, numbered 1.
 */
using System.ComponentModel;

namespace MelveLin.DTO.Models.SisLog
{
    public enum EnumListaOperacoesComlink
    {
        [Description("Operações gerais")]             Geral = 1,
    }
}
