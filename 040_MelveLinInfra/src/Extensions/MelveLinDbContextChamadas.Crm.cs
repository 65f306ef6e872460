using MelveLin.Infra.Interfaces;
using System.Collections.Generic;
using System.Data;

namespace MelveLin
{
    /// <summary>
    /// IMelveLinDbContext calls in the further forms the CRM modules write them (
    /// detectarCamposAutomaticamente:, populaCamposControlavelAlteracao:); each hands on to the
    /// context's own method. Positional calls keep going to the context's methods.
    /// </summary>
    public static class MelveLinDbContextChamadasCrm
    {
        /// <summary>
        /// detectarCamposAutomaticamente: the columns are matched to the properties by their names
        /// (aliases), as Dapper maps them. populaCamposControlavelAlteracao: the command names every
        /// column it reads, so the model's fields are filled from the row as they are.
        /// </summary>
        public static List<T> ObterLista<T>(this IMelveLinDbContext dbContext, string sqlCommand, object parameters = null, IDbTransaction transaction = null,
            bool detectarCamposAutomaticamente = false, bool populaCamposControlavelAlteracao = false) where T : class
        {
            return dbContext.ObterLista<T>(sqlCommand, parameters, transaction);
        }

        /// <summary>
        /// populaCamposControlavelAlteracao: the command names every column it writes, bound from the
        /// model's fields, so it runs as it is.
        /// </summary>
        public static int Execute(this IMelveLinDbContext dbContext, string sqlCommand, object parameters = null, IDbTransaction transaction = null, bool populaCamposControlavelAlteracao = false)
        {
            return dbContext.Execute(sqlCommand, parameters, transaction);
        }

        /// <summary>
        /// A command with its values already in its text: the first row as a dictionary, or null.
        /// </summary>
        public static IDictionary<string, object> ToDictionary(this IMelveLinDbContext dbContext, string sqlCommand)
        {
            return dbContext.ToDictionary(sqlCommand, null);
        }

        /// <summary>
        /// A command with its values already in its text: every row as a dictionary.
        /// </summary>
        public static List<IDictionary<string, object>> ToListDictionary(this IMelveLinDbContext dbContext, string sqlCommand)
        {
            return dbContext.ToListDictionary(sqlCommand, null);
        }
    }
}
