using System;
using System.Linq;
using MelveLin.Utils.Enums;

namespace MelveLin.Utils.CNPComponentes
{
    public static class EnumTextoExtension
    {
        /// <summary>
        /// The member of T whose Description (ObterDescricao) or name is the text, case ignored; like
        /// Enum.Parse, a text that names no member throws ArgumentException.
        /// </summary>
        public static T ToEnum<T>(this string valor) where T : struct, Enum
        {
            foreach (var membro in Enum.GetValues(typeof(T)).Cast<T>())
            {
                if (string.Equals(((Enum)(object)membro).ObterDescricao(), valor, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(membro.ToString(), valor, StringComparison.OrdinalIgnoreCase))
                    return membro;
            }

            throw new ArgumentException($"[{valor}] não corresponde a nenhum valor de {typeof(T).Name}.", nameof(valor));
        }
    }
}
