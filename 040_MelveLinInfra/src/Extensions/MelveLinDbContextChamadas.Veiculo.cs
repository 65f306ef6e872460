using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using System.Data;
using System.Runtime.ExceptionServices;

namespace MelveLin.Infra.Modulos
{
    /// <summary>
    /// IMelveLinDbContext calls in the form the vehicle modules write them (disableErrorHandling:);
    /// positional calls keep going to the context's own methods.
    /// </summary>
    public static class MelveLinDbContextChamadasVeiculo
    {
        /// <summary>
        /// Runs the command in the transaction; with disableErrorHandling the database's own
        /// exception reaches the caller instead of the context's BeltaroException (500) around it.
        /// </summary>
        public static int Execute(this IMelveLinDbContext dbContext, string sqlCommand, object parameters = null, IDbTransaction transaction = null, bool disableErrorHandling = false)
        {
            try
            {
                return dbContext.Execute(sqlCommand, parameters, transaction);
            }
            catch (BeltaroException e) when (disableErrorHandling && e.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        /// <summary>
        /// ignoreLog (or queryLog false): the command is kept out of the context's statement log, as
        /// the context's internal executions are; errors are still logged.
        /// </summary>
        public static int Execute(this IMelveLinDbContext dbContext, string sqlCommand, object parameters = null, IDbTransaction transaction = null, bool ignoreLog = false, bool queryLog = true)
        {
            return dbContext.Execute(sqlCommand, parameters, transaction, internalExec: ignoreLog || !queryLog);
        }
    }
}
