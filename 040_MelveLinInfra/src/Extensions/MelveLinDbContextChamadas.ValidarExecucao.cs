using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using System.Data;

namespace MelveLin.Infra
{
    /// <summary>
    /// IMelveLinDbContext.Execute in the form the vehicle modules write it (validarExecucao:);
    /// positional calls keep going to the context's own method.
    /// </summary>
    public static class MelveLinDbContextChamadasValidarExecucao
    {
        /// <summary>
        /// Runs the command in the transaction (none when null); with validarExecucao a command that
        /// changes no row is an error for the user (412), as the modules report it.
        /// </summary>
        public static int Execute(this IMelveLinDbContext dbContext, string sqlCommand, object parameters, bool validarExecucao, IDbTransaction transaction = null)
        {
            int registros = dbContext.Execute(sqlCommand, parameters, transaction);

            if (validarExecucao && registros == 0)
                throw new BeltaroException("Nenhum registro foi atualizado", null, 412);

            return registros;
        }
    }
}
