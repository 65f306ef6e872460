/*
 * Keeps per-user SQL monitoring sessions in two tables. SetMonitorSQL creates a header row in
 * GER_LOG_SQL and returns its id, and detail rows in GER_LOG_SQL_CLOB point back to that id
 * through ID_LOG_SQL. The listing methods read headers for one user or the details of one session,
 * and PostInformacoesMonitorSqlBeltaro sends a session's details with company, user and TP data as
 * JSON to an external monitor API. Deletion removes detail rows before header rows, either for one
 * session or for everything older than seven days.
 */
using System;
using System.Collections.Generic;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System.Diagnostics;
using MelveLin.DTO.Models.Geral;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Utils;
using Dapper;
using MelveLin.ExceptionManager;
using Newtonsoft.Json;
using RestSharp;
using System.Net;


namespace MelveLin.Geral.Modulos
{
    public class MonitorSqlModulo : BaseModulo
    {
        /// <summary>
        /// The detail rows and the revenda module are loaded before the TP check. A TP of 7
        /// characters or fewer throws status 412, and no HTTP call is made.
        /// </summary>
        public void PostInformacoesMonitorSqlBeltaro(EnviaInformacaoBeltaroMonitor model)
        {
            List<GerLogSqlClobModel> ListGerLogSqlClob = RetornaListaMonitorSql(model.IdSeq);
            GerRevendaModulo gerRevendaModulo = new GerRevendaModulo(model.Empresa, model.Revenda);

            if (model.TP.Length > 7)
            {
                // For example, a CNPJ of "123" and an IdSeq of "5" give "123_5".
                var identificador = gerRevendaModulo.ObterCnpj(model.Empresa, model.Revenda) + "_" + model.IdSeq;

                // The whole model is the parameter object, so :IdUsuario binds to its IdUsuario
                // property.
                var nomeUsuario = DbContext.ExecuteScalar<string>("select NOME from GER_USUARIO WHERE USUARIO = :IdUsuario", model);

                InsereMonitorSqlBarramentoModel data = new InsereMonitorSqlBarramentoModel();
                data.Empresa = gerRevendaModulo.ObterNomeFantasia(model.Empresa, model.Revenda);
                data.Identificador = identificador;
                data.NomeUsuario = nomeUsuario;
                data.TP = model.TP;

                // Each detail row becomes one log entry of type INFO, with its numeric Id sent as
                // a string.
                foreach (var item in ListGerLogSqlClob)
                {
                    data.logs.Add(new LogsSqlMonitor()
                    {
                        CriadoEm = item.DtaExec,
                        Identificador = item.Id.ToString(),
                        Log = item.Sql,
                        Tipo = "INFO"
                    });
                }

                var client = new RestClient("http://monitor-api.example:8082/api/Monitor/InserirMonitor");



                client.Timeout = -1;
                var request = new RestRequest(Method.POST);
                request.AddHeader("Content-Type", "application/json");

                string jsonData = JsonConvert.SerializeObject(data);

                request.AddJsonBody(jsonData);

                var response = client.Execute(request);
                // Any status other than 200, including other 2xx codes, throws with the response
                // body and the numeric status.
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    throw new BeltaroException(response.Content, new StackTrace(true), (int)response.StatusCode);
                }
            }
            else
            {
                throw new BeltaroException("Número do Chamado (TP) inválido", "", null, 412);
            }
        }

        public void DeletaSequenciaInformacoesMonitor(string idSeq)
        {
            // Detail rows go first so no GER_LOG_SQL_CLOB rows are left pointing at the deleted
            // header.
            var query = "Delete from GER_LOG_SQL_CLOB where ID_LOG_SQL = :idSeq";
            DbContext.Execute(query, new { idSeq });
            query = "Delete from GER_LOG_SQL where ID = :idSeq";
            DbContext.Execute(query, new { idSeq });
        }

        public void DeletaSequenciasVelhas()
        {
            var _query = @"Delete from GER_LOG_SQL_CLOB where DTA_EXEC <= :DataExclusao";

            // The cutoff is midnight seven days back. A run on day 10 at 15:00 removes rows dated
            // at or before day 3 00:00.
            DbContext.Execute(_query, new { DataExclusao = DateTime.Now.AddDays(-7).Date });

             // Headers are removed only when they are past the cutoff and have no detail rows
             // left, so this must run after the detail delete above.
             _query = @"delete from GER_LOG_SQL where DATA_GERACAO <= :DataExclusao and not exists(select * from GER_LOG_SQL_CLOB  where ID_LOG_SQL = GER_LOG_SQL.ID)";

            DbContext.Execute(_query, new { DataExclusao = DateTime.Now.AddDays(-7).Date });
        }

        public List<ConsultaMonitorSqlModel> GetListaMonitorSql(string codUser)
        {
            var query = @"select DATA_GERACAO as data,
		                      USUARIO as codUser,
                              ID as idSeq
                              from GER_LOG_SQL where USUARIO = :codUser
                              ORDER BY idSeq";
            // Rows come back in ascending header id, which follows creation order because
            // SetMonitorSQL hands out increasing ids.
            return DbContext.ObterLista<ConsultaMonitorSqlModel>(query, new { codUser });
        }

        public List<ConsultaMonitorSqlDetalheModel> GetListaMonitorSqlDetalhe(string idSeq)
        {
            var query = @"select DTA_EXEC as data,
		                      SQL as sql,
                              ID as IdSeq                              
                              from GER_LOG_SQL_CLOB where ID_LOG_SQL = :idSeq
                              ORDER BY IdSeq";
            return DbContext.ObterLista<ConsultaMonitorSqlDetalheModel>(query, new { idSeq });
        }


        public SelRegistro SelecionaUsuariosAtivos(bool permiteSelecaoMultipla)
        {
            // execute runs the user search before the selector is returned.
            SelRegistro campoUsuario = UsuariosModulo.SelRegistroBuscaUsuariosAtivos(permiteSelecaoMultipla, false);
            campoUsuario.execute();
            return campoUsuario;
        }

        public string SetMonitorSQL()
        {
            var CodUser = ContextRequest.ContextUser();
            // The new id is one above the current maximum, so an empty table yields 1.
            var idSeq = DbContext.ExecuteScalar<long?>("SELECT COALESCE(MAX(ID), 0) + 1 FROM GER_LOG_SQL", new { });

            string slqInsert = @"INSERT INTO 
                            GER_LOG_SQL (ID, USUARIO, DATA_GERACAO)
                            VALUES (:idSeq, :CodUser, :DataAtual )";
            DbContext.Execute(slqInsert, new
            {
                idSeq,
                CodUser,
                DataAtual = DateTime.Now,
            });

            // The returned id is the idSeq that the listing, sending and deletion methods take.
            return idSeq.ToString();
        }

        public List<GerLogSqlClobModel> RetornaListaMonitorSql(string IdLogSql)
        {
            var query = @"SELECT 
                                  ID as Id, 
                                  ID_LOG_SQL as IdLogSql, 
                                  SQL as Sql, 
                                  DTA_EXEC as DtaExec 
                            from  GER_LOG_SQL_CLOB where ID_LOG_SQL = :IdLogSql";
            // This query has no ORDER BY, unlike GetListaMonitorSqlDetalhe, so the order of the
            // logs sent by the post method is not fixed.
            return DbContext.ObterLista<GerLogSqlClobModel>(query, new { IdLogSql });
        }

    }
}
