using System;
using MelveLin.Utils.Enums;

namespace MelveLin.Utils.CNPComponentes
{
    public static class EnumGetDescriptionExtension
    {
        /// <summary>
        /// The [Description] of the member (its name when there is none), as ObterDescricao gives it.
        /// </summary>
        public static string GetDescription(this Enum valor)
        {
            return valor.ObterDescricao();
        }
    }
}
