using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Utils.CNPComponentes
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Metodo usado para buscar se uma lista possui itens ou não
        /// </summary>
        /// <typeparam name="T">Tipo de dado da lista</typeparam>
        /// <param name="data">Lista</param>
        /// <returns>Retora true se possuir e false se não possui items na lista</returns>
        public static bool IsAny<T>(this IEnumerable<T> data)
        {
            // A null sequence returns false instead of throwing. Any stops at the first element,
            // so the sequence is enumerated only partly.
            return data != null && data.Any();
        }
    }
}
