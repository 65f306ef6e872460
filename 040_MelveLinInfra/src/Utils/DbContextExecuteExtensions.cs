using MelveLin.Infra.Interfaces;
using System.Data;

namespace MelveLin.Infra.Utils
{
    /// <summary>
    /// The form of <see cref="IMelveLinDbContext.Execute"/> that names whether the command runs
    /// unchanged: executeUnchange = true skips the CompatBanco translation, false applies it as
    /// the default Execute does.
    /// </summary>
    public static class DbContextExecuteExtensions
    {
        public static int Execute(this IMelveLinDbContext dbContext, string sqlCommand, object parameters, IDbTransaction transaction, bool executeUnchange)
        {
            return dbContext.Execute(sqlCommand, parameters, transaction, executaCompatBanco: !executeUnchange);
        }
    }
}
