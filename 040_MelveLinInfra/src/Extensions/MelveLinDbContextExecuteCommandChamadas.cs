using MelveLin.Infra.Interfaces;
using System.Data;

namespace MelveLin
{
    /// <summary>
    /// IMelveLinDbContext.ExecuteCommand in the form with closeConnection: that some modules write.
    /// </summary>
    public static class MelveLinDbContextExecuteCommandChamadas
    {
        /// <summary>
        /// Runs the command in the transaction (none when null); closeConnection closes the connection afterwards.
        /// </summary>
        public static int ExecuteCommand(this IMelveLinDbContext dbContext, string sqlCommand, object parameters, IDbTransaction transaction = null, bool closeConnection = false)
        {
            int linhas = dbContext.ExecuteCommand(sqlCommand, parameters, transaction);
            if (closeConnection && transaction == null)
            {
                dbContext.CloseConnection();
            }
            return linhas;
        }
    }
}
