/*
 * Promotion log categories: parameters 1, catalogs 2 and the engine 3, each logged separately.
 */
using System.ComponentModel;

namespace MelveLin.DTO.Models.SisLog
{
    public enum EnumListaOperacoesBeltaroPromo
    {
        [Description("Parâmetros")]                 Parametros = 1,
        [Description("Catálogos")]                  Catalogos = 2,
        [Description("Motor")]                      Motor = 3,
    }
}
