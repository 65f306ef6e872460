/*
 * Stores and reads records of failed SQL runs in GER_SQL_EXECUTADO_ERRO. Each insert is also
 * written as a SisLog event. Records can be read all together or by GUID, either raw or with the
 * error text trimmed, and deleted by age or by GUID.
 */
using MelveLin.DTO.Models.Updates;
using MelveLin.DTO.Models.Geral;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using MelveLin.Utils.CNPComponentes;
using MelveLin.SisLog.Modulo;
using MelveLin.Infra.Utils;

namespace MelveLin.Geral.Modulos
{
    public class GerSqlExecutadoErroModulo : BaseModulo
    {
        public List<GerSqlExecutadoErroModel> ObterScriptsComErroFormatados()
        {
            // A null GUID leaves out the where clause, so every record comes back, newest first.
            var SqlExecutado = GetSqlExecutadoErro(null);

            foreach (var m in SqlExecutado)
            {
                // Drops the first 19 characters and cuts at ", DetalhesDoErro". A message without
                // that marker, or shorter than 19 characters, is left as it is.
                var fim = m.Erro.IndexOf(", DetalhesDoErro", 0, m.Erro.Length);
                if (fim >= 19)
                    m.Erro = m.Erro.Substring(19, fim - 19).RemoveEspacosExtras();
            }
            return SqlExecutado;
        }

        public List<GerSqlExecutadoErroModel> GetSqlExecutadoErro(string guid)
        {
            // The where clause is added only for a non-empty GUID; the guid parameter is passed
            // either way.
            string sql = @"SELECT GUID_SQL as GuidSql,
                                SQL_EXECUTADO as SqlExecutado,
                                DTA_EXECUCAO as DtaExecucao,
                                ERRO as Erro
                            FROM GER_SQL_EXECUTADO_ERRO
                            " + (!string.IsNullOrEmpty(guid) ? " where GUID_SQL = :guid " : string.Empty) + @"
                        order by DTA_EXECUCAO desc";

            return DbContext.ObterLista<GerSqlExecutadoErroModel>(sql, new { guid });
        }

        public void PostSqlExecutadoErro(GerSqlExecutadoErroModel model)
        {
            string sql = @"INSERT INTO GER_SQL_EXECUTADO_ERRO
                            ( GUID_SQL , SQL_EXECUTADO , DTA_EXECUCAO, ERRO)
                            values
                            ( :GuidSql, :SqlExecutado, :DtaExecucao, :Erro)";

            // The insert runs inside a transaction that is committed before logging, so the SisLog
            // event is written only after the commit call returns.
            var transaction = DbContext.BeginTrasaction();

            // Only Erro is wrapped in DbContextClobParameter; the other fields bind as plain
            // values.
            DbContext.Execute(sql, new
            {
                model.GuidSql,
                model.SqlExecutado,
                model.DtaExecucao,
                Erro = new DbContextClobParameter(model.Erro)
            }, transaction);

            DbContext.CommitTransaction(null);

            // The event carries the GUID, the error text and the SQL text.
            SisLogSingleton.GravaEvento(1, 1, "SqlExecutadoErro", new Dictionary<string, string>
            {
                {"GUID", model.GuidSql},
                {"Erro", model.Erro},
                {"SqlExecutado", model.SqlExecutado}
            });
        }

        public void DeleteSqlExecutadoErro(DateTime data)
        {
            // The comparison is strict, so a record stamped exactly at data stays.
            string sql = @" DELETE FROM GER_SQL_EXECUTADO_ERRO
                          WHERE DTA_EXECUCAO < :data ";

            DbContext.Execute(sql, new { data });
        }

        public void DeleteIdSqlExecutadoErro(string guid)
        {
            // Every record with this GUID is removed.
            string sql = @" DELETE FROM GER_SQL_EXECUTADO_ERRO
                          WHERE GUID_SQL = :guid ";

            DbContext.Execute(sql, new { guid });
        }
    }
}
