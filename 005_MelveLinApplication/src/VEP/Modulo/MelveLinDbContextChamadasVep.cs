using MelveLin.Infra.Interfaces;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Application.VEP.Modulo
{
    /// <summary>
    /// IMelveLinDbContext calls in the usaFilaExecucao: form the VEP modules write; positional
    /// calls keep going to the context's own methods.
    /// </summary>
    public static class MelveLinDbContextChamadasVep
    {
        /// <summary>
        /// usaFilaExecucao: the command runs in its turn on the context's connection, after the
        /// commands sent before it; every command of the context already runs in that order, so it
        /// runs as it is.
        /// </summary>
        public static int Execute(this IMelveLinDbContext dbContext, string sqlCommand, object parameters = null, IDbTransaction transaction = null, bool usaFilaExecucao = false)
        {
            return dbContext.Execute(sqlCommand, parameters, transaction);
        }

        /// <summary>
        /// The list in the usaFilaExecucao: form (see Execute above).
        /// </summary>
        public static List<T> ObterLista<T>(this IMelveLinDbContext dbContext, string sqlCommand, object parameters = null, IDbTransaction transaction = null, bool usaFilaExecucao = false) where T : class
        {
            return dbContext.ObterLista<T>(sqlCommand, parameters, transaction);
        }

        /// <summary>
        /// timeout: the seconds the command may run (the context's commandTimeout).
        /// </summary>
        public static List<T> ObterLista<T>(this IMelveLinDbContext dbContext, string sqlCommand, object parameters = null, IDbTransaction transaction = null, int? timeout = null) where T : class
        {
            return dbContext.ObterLista<T>(sqlCommand, parameters, transaction, commandTimeout: timeout);
        }

        /// <summary>
        /// The row in the timeout: form (see ObterLista above).
        /// </summary>
        public static T Obter<T>(this IMelveLinDbContext dbContext, string sqlCommand, object parameters = null, IDbTransaction transaction = null, int? timeout = null) where T : class
        {
            return dbContext.Obter<T>(sqlCommand, parameters, transaction, commandTimeout: timeout);
        }
    }
}
