/*
 * Topmotive log operations; only Geral exists, with value 1.
 */
namespace MelveLin.DTO.Models.SisLog
{
    using System.ComponentModel;

    public enum EnumListaOperacoesTopmotive
    {
        [Description("Operações gerais")]
        Geral = 1,
    }
}
