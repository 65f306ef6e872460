/*
 * Lists three part lookup keys, code, EAN and reference, numbered from 1, so 0 matches none.
 */
using System.ComponentModel;

namespace MelveLin.DTO.Enums
{
    public enum InclusaoRapidaSelPecaPaiTipoEnum
    {
        [Description("Código")]
        Codigo = 1,
        [Description("EAN")]
        EAN = 2,
        [Description("Referência")]
        Referencia = 3
    }
}
