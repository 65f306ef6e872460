/*
 * API log categories with a single member, general operations, numbered 1.
 */
using System.ComponentModel;

namespace MelveLin.DTO.Models.SisLog
{
    public enum EnumListaOperacoesMelveLinApi
    {
        [Description("Operações gerais")]                   Geral = 1,
    }
}
