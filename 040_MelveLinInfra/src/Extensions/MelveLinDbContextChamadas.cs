using MelveLin.Infra.Interfaces;
using System.Collections.Generic;
using System.Data;

namespace MelveLin
{
    /// <summary>
    /// IMelveLinDbContext calls in the forms some modules write them (trans:/closeConnection:,
    /// dbTransaction:, prTransaction:/prRegistrosPorPagina:); each hands on to the context's own method.
    /// Positional calls keep going to the context's methods.
    /// </summary>
    public static class MelveLinDbContextChamadas
    {
        /// <summary>
        /// Runs the command in the transaction (none when null); closeConnection closes the connection afterwards.
        /// </summary>
        public static int Execute(this IMelveLinDbContext dbContext, string sqlCommand, object parameters = null, IDbTransaction trans = null, bool closeConnection = false)
        {
            int linhas = dbContext.Execute(sqlCommand, parameters, trans);
            if (closeConnection && trans == null)
            {
                dbContext.CloseConnection();
            }
            return linhas;
        }

        public static T Obter<T>(this IMelveLinDbContext dbContext, string sqlCommand, object parameters = null, IDbTransaction dbTransaction = null) where T : class
        {
            return dbContext.Obter<T>(sqlCommand, parameters, dbTransaction);
        }

        /// <summary>
        /// prRegistrosPorPagina is Dapper's buffered: false streams the rows instead of reading them all first.
        /// </summary>
        public static List<T> ObterLista<T>(this IMelveLinDbContext dbContext, string sqlCommand, object parameters = null, IDbTransaction prTransaction = null, bool prRegistrosPorPagina = true) where T : class
        {
            return dbContext.ObterLista<T>(sqlCommand, parameters, prTransaction, prRegistrosPorPagina);
        }

        public static T ObterScalar<T>(this IMelveLinDbContext dbContext, string sqlCommand, object parameters = null, IDbTransaction prTransaction = null)
        {
            return dbContext.ObterScalar<T>(sqlCommand, parameters, prTransaction);
        }
    }
}

namespace MelveLin
{
    using MelveLin.Infra.Interfaces;
    using System.Data;

    /// <summary>
    /// Execute as some modules write it, with Dapper's buffered: a command returns no rows, so it changes nothing.
    /// </summary>
    public static class MelveLinDbContextExecuteBuffered
    {
        public static int Execute(this IMelveLinDbContext dbContext, string sqlCommand, object parameters, IDbTransaction transaction, bool buffered)
        {
            return dbContext.Execute(sqlCommand, parameters, transaction);
        }
    }
}
