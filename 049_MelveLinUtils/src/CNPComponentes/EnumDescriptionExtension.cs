using System;
using MelveLin.Utils.Enums;

namespace MelveLin.Utils.CNPComponentes
{
    public static class EnumDescriptionExtension
    {
        /// <summary>
        /// The [Description] of the member (its name when there is none), as ObterDescricao gives it.
        /// </summary>
        public static string Description(this Enum valor)
        {
            return valor.ObterDescricao();
        }

        /// <summary>
        /// The [Description] of the member (its name when there is none), as ObterDescricao gives it.
        /// </summary>
        public static string GetDescription(this Enum valor)
        {
            return valor.ObterDescricao();
        }
    }
}
