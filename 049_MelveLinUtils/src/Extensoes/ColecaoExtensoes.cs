using System.Collections;

// The modules call IsNullOrEmpty() on strings and arrays through `using Microsoft.IdentityModel.Tokens;`,
// whose CollectionUtilities.IsNullOrEmpty extension the 8.x package no longer makes public. This
// class gives the same check under that namespace.
namespace Microsoft.IdentityModel.Tokens
{
    public static class ColecaoExtensoes
    {
        /// <summary>
        /// True when the sequence is null or has no elements (a string: null or "").
        /// </summary>
        public static bool IsNullOrEmpty<T>(this IEnumerable<T> colecao)
        {
            if (colecao == null)
                return true;

            if (colecao is ICollection lista)
                return lista.Count == 0;

            return !colecao.Any();
        }
    }
}
