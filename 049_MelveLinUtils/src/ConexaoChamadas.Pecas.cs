using System.Collections.Generic;

namespace MelveLin.Utils
{
#pragma warning disable CS0618
    /// <summary>
    /// Conexao calls in the forms the parts modules write them (usarNoLock:); positional calls keep going to Conexao's
    /// own methods.
    /// </summary>
    public static class ConexaoChamadasPecas
    {
        /// <summary>
        /// usarNoLock reads without waiting on locks, as Conexao's nolock.
        /// </summary>
        public static List<T> ObterLista<T>(this Conexao conexao, string query, bool usarNoLock) where T : new()
            => conexao.ObterLista<T>(query, usarNoLock, false);
    }
#pragma warning restore CS0618
}
