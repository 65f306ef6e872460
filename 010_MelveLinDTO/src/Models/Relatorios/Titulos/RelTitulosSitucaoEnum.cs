/*
 * Title situations for the report, with implicit values 0 to 6 in declaration order; LP is
 * captioned L&P.
 */
using System.ComponentModel;

namespace MelveLin.DTO.Models.Relatorios.Titulos
{
    public enum RelTitulosSitucaoEnum
    {
        [Description("A Vencer")]        AVencer,
        [Description("Vencidas")]        Vencidas,
        [Description("Pagas")]           Pagas,
        [Description("L&P")]             LP,
        [Description("Devolvidas")]      Devolvidas,
        [Description("Canceladas")]      Canceladas,
        [Description("Pagas Parcial")]  PagasParcial
    }
}
