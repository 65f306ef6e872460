using MelveLin.Infra.Interfaces;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Infra.Modulos
{
    /// <summary>
    /// IMelveLinDbContext calls in the forms the billing modules write them (transacao:, nolock:,
    /// sql:/param:); positional calls keep going to the context's own methods.
    /// </summary>
    public static class MelveLinDbContextChamadasFaturamento
    {
        public static int Execute(this IMelveLinDbContext dbContext, string sqlCommand, object parameters = null, IDbTransaction transacao = null)
            => dbContext.Execute(sqlCommand, parameters, transacao);

        public static T Obter<T>(this IMelveLinDbContext dbContext, string sqlCommand, object parameters = null, IDbTransaction transacao = null) where T : class
            => dbContext.Obter<T>(sqlCommand, parameters, transacao);

        /// <summary>
        /// nolock reads without locks (the context's asNoLock).
        /// </summary>
        public static List<T> ObterLista<T>(this IMelveLinDbContext dbContext, string sqlCommand, object parameters = null, IDbTransaction transaction = null, bool nolock = false) where T : class
            => dbContext.ObterLista<T>(sqlCommand, parameters, transaction, asNoLock: nolock);

        /// <summary>
        /// The Dapper names: sql for the command, param for its values.
        /// </summary>
        public static List<T> ObterLista<T>(this IMelveLinDbContext dbContext, string sql, object param, IDbTransaction transaction = null) where T : class
            => dbContext.ObterLista<T>(sql, param, transaction);
    }
}
