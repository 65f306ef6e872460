/*
 * Records executed SQL in log tables. MonitorSQL first stores the latest statement with a
 * timestamp in the static UltimoSqlExecutado. Only when the request context reports monitoring on
 * does it write that statement, with its parameters inlined, as a row of GER_LOG_SQL_CLOB.
 * LogaEventoUsandoMonitorSql writes a header in GER_LOG_SQL and three detail rows holding the
 * latest statement and two descriptions. Ids come from MAX(ID)+1 queries, and neither method lets
 * an exception reach its caller.
 */
using MelveLin.Infra.Utils;
using System;
using System.Linq;
using System.Reflection;
using MelveLin.Utils;
using static MelveLin.Infra.MelveLinDbContextBuilder;

namespace MelveLin.Infra.Modulos
{
    public class MonitoraSQLModulo : BaseModulo
    {
        /// <summary>
        /// These fields are static, so the connection data is read once, when the type is first
        /// used, and every instance shares it along with the last SQL text.
        /// </summary>
        public static ConexaoDatModel conexaoDat = ObterConexaoDat();
        public static string BancoDeDados = conexaoDat.BancoDados;
        public static string UltimoSqlExecutado = "";
        public void MonitorSQL(string sql, object parameters = null)
        {
            try
            {
                // Set before the monitor check, so the event log can report the latest statement
                // even when monitoring is off. The format is [yyyy/MM/dd-HH:mm:ss.fff] followed by
                // the SQL.
                UltimoSqlExecutado = $"[{DateTime.Now:yyyy/MM/dd-HH:mm:ss}.{DateTime.Now.Millisecond:000}] {sql}";

                if (!ContextRequest.MonitorEnabled())
                {
                    return;
                }

                sql = MapeiaParametersString(sql, parameters);

                // An empty table yields 1. This is the raw scalar call, which the interface
                // documents as not calling the monitor.
                var newId = DbContext.ExecuteScalarRaw<long>("SELECT COALESCE(MAX(ID), 0) + 1 FROM GER_LOG_SQL_CLOB");

                var idSeq = ContextRequest.GetContextId();

                var inserirClob = @"INSERT INTO
                                GER_LOG_SQL_CLOB (ID, ID_LOG_SQL, SQL, DTA_EXEC)
                                VALUES ( :id, :cID , :sql, :DataAtual)";

                DbContext.ExecuteCommand(inserirClob, new { id = newId, cID = idSeq, sql = sql, dataAtual = DateTime.Now });

            }
            catch
            {
                //Não faz nada
            }
        }
        public long LogaEventoUsandoMonitorSql(string descricaoAmbiente, string descricaoEvento)
        {
            // Starts at 0, so a failure in the first query returns 0. A later failure returns the
            // header id even if some rows were not written.
            long ? idSeq = 0;
            try
            {
                idSeq = DbContext.ExecuteScalarRaw<long?>("SELECT COALESCE(MAX(ID), 0) + 1 FROM GER_LOG_SQL");

                var inserirTransacao = @"INSERT INTO GER_LOG_SQL (ID, USUARIO, DATA_GERACAO) VALUES (:idSeq, 0, :dataAtual )";

                DbContext.ExecuteCommand(inserirTransacao, new { idSeq = idSeq, dataAtual = DateTime.Now });

                var newId = DbContext.ExecuteScalarRaw<long?>("SELECT COALESCE(MAX(ID), 0) + 1 FROM GER_LOG_SQL_CLOB");

                inserirTransacao = @"INSERT INTO GER_LOG_SQL_CLOB (ID, ID_LOG_SQL, SQL, DTA_EXEC, TIPO) VALUES ( :id, :idSeq, :sql, :dataAtual, 'D' )";

                // ID gets newId, newId+1 and newId+2 in the three inserts, and ID_LOG_SQL gets
                // the header id.
                DbContext.ExecuteCommand(inserirTransacao, new { id = newId, idSeq = idSeq, sql = UltimoSqlExecutado, dataAtual = DateTime.Now });

                DbContext.ExecuteCommand(inserirTransacao, new { id = newId + 1, idSeq = idSeq, sql = descricaoAmbiente, dataAtual = DateTime.Now });

                DbContext.ExecuteCommand(inserirTransacao, new { id = newId + 2, idSeq = idSeq, sql = descricaoEvento, dataAtual = DateTime.Now });
            }
            catch (Exception e)
            {
                Console.Write(e.Message);
            }

            return idSeq.GetValueOrDefault();
        }
        private string MapeiaParametersString(string sql, object parameters = null)
        {
            // Without parameters, every ':' and '@' in the text is removed, including any inside
            // literals, which leaves bare names in the log.
            if (parameters == null)
            {
                sql = sql.Replace(":", "");
                sql = sql.Replace("@", "");

                return sql;
            }

            var conexao = ObterConexaoDat();
            sql = sql.CompatBanco(conexao.BancoDados);

            foreach (var item in parameters.GetType().GetProperties().ToList())
            {
                var pName = item.Name;

                //O parametro e string?
                var IsString = item.PropertyType == typeof(string) || item.PropertyType == typeof(char);

                var pValue = pName;

                if (parameters.GetType().GetProperty(pName)?.ToString() != null)
                {
                    pValue = parameters.GetType().GetProperty(pName).GetValue(parameters, null)?.ToString();
                    pValue = pValue == null ? "null" : pValue;
                }

                // Strings and chars are quoted, and other values go in as their ToString text, so
                // "abc" gives 'abc', 5 gives 5 and null gives null without quotes. A string
                // holding the text null is also left unquoted.
                sql = sql.ReplaceFirstInfra(":" + pName, (IsString) && pValue != "null" ? "'" + pValue + "'" : pValue);
                sql = sql.ReplaceFirstInfra("@" + pName, (IsString) && pValue != "null" ? "'" + pValue + "'" : pValue);
                
            }

            return sql;
        }
    }
}
