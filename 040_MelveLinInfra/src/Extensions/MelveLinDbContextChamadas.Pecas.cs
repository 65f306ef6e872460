using MelveLin.Infra.Interfaces;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Infra.Modulos
{
    /// <summary>
    /// IMelveLinDbContext calls in the forms the parts modules write them (param:, useQuotedIdentifier:); positional calls
    /// keep going to the context's own methods.
    /// </summary>
    public static class MelveLinDbContextChamadasPecas
    {
        /// <summary>
        /// The Dapper name param for the command's values.
        /// </summary>
        public static int Execute(this IMelveLinDbContext dbContext, string sqlCommand, object param, IDbTransaction transaction = null)
            => dbContext.Execute(sqlCommand, param, transaction);

        /// <summary>
        /// logarCommand: the command and its values also go to the SQL monitor (MonitoraSQLModulo), which records
        /// them when monitoring is on.
        /// </summary>
        public static List<T> ObterLista<T>(this IMelveLinDbContext dbContext, string sqlCommand, object parameters, IDbTransaction transaction, bool logarCommand) where T : class
        {
            if (logarCommand)
            {
                new MonitoraSQLModulo().MonitorSQL(sqlCommand, parameters);
            }
            return dbContext.ObterLista<T>(sqlCommand, parameters, transaction);
        }

        /// <summary>
        /// useQuotedIdentifier: on SQL Server the command runs with SET QUOTED_IDENTIFIER ON; Oracle has no such setting.
        /// </summary>
        public static List<T> ObterListaScalar<T>(this IMelveLinDbContext dbContext, string sqlCommand, object parameters = null, IDbTransaction transaction = null, bool useQuotedIdentifier = false)
            => dbContext.ObterListaScalar<T>(useQuotedIdentifier && dbContext.IsSqlServer() ? "SET QUOTED_IDENTIFIER ON; " + sqlCommand : sqlCommand, parameters, transaction);
    }
}
