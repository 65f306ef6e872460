/*
 * Two members, each tagged with a one-letter Description code, A or P.
 */
using System.ComponentModel;

namespace MelveLin.DTO.Enums
{
    public enum EnumAtivoPassivo
    {
        [Description("A")]
        Ativo,

        [Description("P")]
        Passivo
    }
}
