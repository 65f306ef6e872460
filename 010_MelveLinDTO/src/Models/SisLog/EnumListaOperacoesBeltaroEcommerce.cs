/*
 * A single e-commerce log category, numbered 1; no member has 0.
 */
using System.ComponentModel;

namespace MelveLin.DTO.Models.SisLog
{
    public enum EnumListaOperacoesBeltaroECommerce
    {
        [Description("eCommerce")]                  ECommerce = 1,
    }
}
