/*
 * Reads and writes rows of GER_SQL_EXECUTADO keyed by GUID, and checks whether a GUID has any
 * recorded run.
 */
using MelveLin.DTO.Models.Updates;
using MelveLin.DTO.Models.Geral;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Geral.Modulos
{
    public class GerSqlExecutadoModulo : BaseModulo
    {
        /// <summary>
        /// The same text comes back on every access; it returns one GUID's rows, newest first.
        /// </summary>
        private static string QUERY_GER_SQL_EXECUATDO => @"SELECT
                  guid_sql      AS GuidSql,
                  sql_executado AS SqlExecutado,
                  dta_execucao  AS DtaExecucao
              FROM
                  ger_sql_executado
              WHERE
                  guid_sql = :guid
              ORDER BY
                  dta_execucao DESC";

        public List<GerSqlExecutadoModel> GetSqlExecutado(string guid)
        {
            return DbContext.ObterLista<GerSqlExecutadoModel>(QUERY_GER_SQL_EXECUATDO, new { guid });
        }

        public void PostSqlExecutado(GerSqlExecutadoModel model)
        {
            string sql = @"INSERT INTO GER_SQL_EXECUTADO
                            ( GUID_SQL , SQL_EXECUTADO , DTA_EXECUCAO)
                            values
                            ( :GuidSql, :SqlExecutado, :DtaExecucao)";

            DbContext.Execute(sql, model);
        }

        public bool VerificarSeGuidExiste(string guid)
        {
            try
            {
                // "GUID_ab12" becomes "ab12"; Replace removes every occurrence of the text, not
                // just a leading one.
                guid = guid.Replace("GUID_", "");
                // An empty result makes First throw, which is caught and returns false. A null
                // GUID fails at Replace with the same result, and a blank GuidSql in the first row
                // also gives false.
                return !string.IsNullOrWhiteSpace(GetSqlExecutado(guid).Select(x => x.GuidSql).First());
            }
            catch
            {
                return false;
            }
        }
    }
}
