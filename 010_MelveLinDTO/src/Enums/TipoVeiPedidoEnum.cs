/*
 * Lists five vehicle order types, 0 to 4, under one-letter member names; the readable label is
 * found only in each Description.
 */
using System.ComponentModel;

namespace MelveLin.DTO.Enums
{
    public enum TipoVeiPedidoEnum
    {
        [Description("Normal")]
        N = 0,
        [Description("Reserva")]
        R = 1,
        [Description("Extra")]
        E = 2,
        [Description("Internet")]
        I = 3,
        [Description("Firm Order")]
        F = 4
    }
}
