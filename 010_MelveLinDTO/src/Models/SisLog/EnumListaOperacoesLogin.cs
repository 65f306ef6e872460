/*
 * Login log categories with one member, general operations, numbered 1.
 */
using System.ComponentModel;

namespace MelveLin.DTO.Models.SisLog
{
    public enum EnumListaOperacoesLogin
    {
        [Description("Operações gerais")]          Geral = 1,
    }
}
