/*
 * SisLog's own operations, numbered 1 to 3: general, configuration and removal of old logs.
 */
namespace MelveLin.DTO.Models.SisLog
{
    using System.ComponentModel;

    public enum EnumListaOperacoesSisLog
    {
        [Description("Operações gerais")]
        Geral = 1,

        [Description("Configurações")]
        Configuracao,

        [Description("Remoção de logs antigos")]
        Limpeza
    }
}
