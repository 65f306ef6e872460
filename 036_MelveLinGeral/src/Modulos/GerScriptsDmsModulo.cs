/*
 * Pulls SQL scripts from a remote HTTP service into GER_SCRIPTS_DMS (header) and
 * GER_SCRIPTS_DMS_SQL (Base64 body), runs the pending ones inside the configured daily window and
 * posts each result back. AtualizaScripts drives one cycle: BuscaScripts always syncs, and only
 * when EmPeriodoDeExecucao is true do ExecutaScripts and EnviaRetorno run. A script's state lives
 * in RETORNO_EXECUCAO ('N' after insert or update, 'S' on success, 'E' on error) and
 * RETORNO_ENVIADO ('N' until the report is accepted). Most database calls first call
 * setInternal(true) on the shared Conexao instance; the two public listing methods at the end do
 * not.
 */
using MelveLin.DTO.Models;
using System;
using System.Collections.Generic;
using System.Text;
using RestSharp;
using Newtonsoft.Json;
using MelveLin.Utils;
using MelveLin.DTO.Models.Geral;
using System.Data;
using System.Linq;


namespace MelveLin.Geral.Modulos
{
    public class GerScriptsDmsModulo
    {
        /// <summary>
        /// Keeps the last-request timestamp under the key "GER_SCRIPTS_DMS", so each fetch asks
        /// only for changes since the previous one.
        /// </summary>
        GerBarramentoRequestModulo ModuloRequest = new GerBarramentoRequestModulo();
        GerScriptsConfigModulo ModuloConfig = new GerScriptsConfigModulo();

        /// <summary>
        /// The decoded script text is split on this marker, and each piece runs as a separate
        /// command.
        /// </summary>
        public const string separadorScripts = "#@Fim";
        /// <summary>
        /// Base query shared by PodeAtualizar and the two listing methods. Each of them appends its
        /// own " where ..." clause.
        /// </summary>
        string sql = @"select ID as id,
                                        IDENTIFICACAO as identificacao,
                                        ID_USUARIO as id_usuario,
                                        DATA_ALTERACAO as data_alteracao,
                                        VERSAO as versao, 
                                        DATA_EXECUCAO as data_execucao,
                                        RETORNO_EXECUCAO as retorno_execucao,
                                        ERRO_EXECUCAO as erro_execucao,
                                        RETORNO_ENVIADO as retorno_enviado
                                 from GER_SCRIPTS_DMS ";

        /// <summary>
        /// Syncing comes before the window check, so the local tables follow the server even
        /// outside the window. Reporting runs right after execution, so new results and earlier
        /// unsent ones go out in the same cycle.
        /// </summary>
        public void AtualizaScripts()
        {
            BuscaScripts();

            if (EmPeriodoDeExecucao())
            {
                ExecutaScripts();

                EnviaRetorno();
            }
        }

        /// <summary>
        /// Only the first config row counts. If the table is empty, a default 02:00–04:00 window
        /// with executar_novamente "S" is inserted and false is returned, so that cycle runs
        /// nothing and the next cycle reads the new row.
        /// </summary>
        private bool EmPeriodoDeExecucao()
        {
            Conexao.GetInstance().setInternal(true);
            List<GerScriptConfigModel> configs = this.ModuloConfig.GetGerScriptsConfig();

            TimeSpan hora_ini;
            TimeSpan hora_fin;
            TimeSpan hora_atual;

            if (configs.Count >= 1)
            {
                // Only the time of day is compared; the date part of the stored values is ignored.
                hora_ini = configs[0].hora_ini.TimeOfDay;
                hora_fin = configs[0].hora_fin.TimeOfDay;
            }
            else
            {
                GerScriptConfigModel config = new GerScriptConfigModel();
                config.hora_ini = new DateTime(2000, 1, 1, 2, 0, 0);
                config.hora_fin = new DateTime(2000, 1, 1, 4, 0, 0);
                config.executar_novamente = "S";

                Conexao.GetInstance().setInternal(true);
                this.ModuloConfig.PostGerScriptsConfig(config);
                return false;

            }
            hora_atual = DateTime.Now.TimeOfDay;
            // Both ends are inclusive. With 02:00–04:00, 03:15 passes and 05:00 fails. A window
            // such as 22:00–02:00 wraps past midnight, so 23:30 passes the first test, 01:00
            // passes the second and 12:00 fails both.
            if (hora_ini <= hora_fin)
                return ((hora_atual >= hora_ini) && (hora_atual <= hora_fin));
            else
                return ((hora_atual >= hora_ini) || (hora_atual <= hora_fin));
        }

        private void BuscaScripts()
        {
            var clienteApi = new RestClient("http://scripts-server.example:8082/api/ScriptDMS/ObterScripts");
            clienteApi.Timeout = -1;
            var request = new RestRequest(Method.POST);
            CorpoObterSQLsScripts corpo = new CorpoObterSQLsScripts();
            // The stored timestamp is sent with a fixed six-digit zero fraction, together with the
            // CNP code of empresa 1. GetCNPs()[0] throws if GER_EMPRESA has no such row.
            DateTime ultimoRequest = ModuloRequest.GetDataUltimoRequest("GER_SCRIPTS_DMS");
            corpo.ultimoRequest = ultimoRequest.ToString("yyyy-MM-ddTHH:mm:ss.000000");
            corpo.cnp = GetCNPs()[0].codigo_cnp;
            request.AddJsonBody(corpo);
            IRestResponse response = clienteApi.Execute(request);
            // The timestamp advances whenever a response arrives, before the body is read.
            if (response.ResponseStatus == ResponseStatus.Completed)
            {
                ModuloRequest.SetDataUltimoRequest(DateTime.Now, "GER_SCRIPTS_DMS"); //em caso de sucesso

                // Stripping the brackets detects an empty JSON array: "[]" becomes "" and nothing
                // is deserialized.
                if (response.Content.Replace("[", "").Replace("]", "").Length > 0)
                {
                    List<GerScriptsDmsModel> lista = JsonConvert.DeserializeObject<List<GerScriptsDmsModel>>(response.Content);
                    foreach (var script in lista)
                    {
                        // A script with status false is removed locally. Otherwise it is inserted
                        // when its id is new, or updated when the local copy has not succeeded
                        // yet. A script already marked 'S' is left untouched, so it never runs
                        // again.
                        if (!script.status)
                        {
                            DeleteGerScriptsDms(script.id);
                        }
                        else
                        {
                            if (PodeInserir(script.id)) { PostGerScriptsDms(script); }

                            else if (PodeAtualizar(script.id)) { PutGerScriptsDms(script.id, script); }
                        }
                    }
                }
            }
        }

        private void ExecutaScripts()
        {
            //busca scripts que não foram executados ainda
            List<IdSql> idsSql = GetGerScriptsDms(ModuloConfig.GetGerScriptsConfig()[0].executar_novamente == "S");

            //mostra todos os parametros que precisam rodar em forma de "1,2,3..."
            if (idsSql.Count > 0)
            {
                // Builds the id list for the IN clause: ids 3, 7 and 9 give "3,7,9,", and the
                // Substring call removes the trailing comma to leave "3,7,9".
                string IdsId = "";
                foreach (var idScript in idsSql)
                {
                    IdsId += idScript.id.ToString() + ",";
                }
                IdsId = IdsId.Substring(0, (IdsId.Length - 1));

                //pega os dados do SQL para esses parametros que precisam rodar
                List<GerScriptsDmsModel> Scripts = GetGerScriptsCompleto(IdsId);

                foreach (var script in Scripts)
                {
                    // Scripts run in id order. An exception that leaves TratarSql stops the rest
                    // of the loop, and it also stops the reporting step for this cycle.
                    TratarSql(script);
                }
            }
        }

        private void TratarSql(GerScriptsDmsModel script)
        {
            // The initial text stays as the error when decoding throws or when sqltxt is null (no
            // body row). In both cases the finally block records 'E' with that message.
            string erro = "Erro ao converter sql";
            try
            {
                if (script.sqltxt != null)
                {
                    // The body is Base64 of UTF-8 text. After decoding it is cut at each
                    // separator, and every piece goes through AtualizarBase.ToSqlServer before it
                    // runs.
                    var comandos = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(script.sqltxt)).Split(separadorScripts);
                    foreach (string comando in comandos)
                    {
                        erro = ExecutarSql(AtualizarBase.ToSqlServer(comando, true, true));
                        // The first failing command stops the rest. The status is 'S' only when
                        // every piece returned an empty error.
                        if (erro != string.Empty) return;
                    }
                }
            }
            finally
            {
                AtualizaStatus(script.id, DateTime.Now, erro == string.Empty ? "S" : "E", erro);
            }
        }

        private string ExecutarSql(string sql)
        {
            // An empty piece, such as the one after a trailing separator, counts as success
            // without touching the database.
            if (sql == string.Empty) return string.Empty;

            try
            {
                // Every "TRY" is removed before the statement runs. If the original text contains
                // it, a failure is turned into success. Both checks are case-sensitive substring
                // matches.
                string sqlTratado = sql.Replace("TRY", "");
                // On databases other than SQLSERVER, semicolons are dropped unless the text
                // contains ALTER or CREATE. For example, "DELETE FROM X;" runs as "DELETE FROM X",
                // while a CREATE statement keeps its semicolons.
                if ((Conexao.BancoDados() != "SQLSERVER") && !sqlTratado.Contains("ALTER") && !sqlTratado.Contains("CREATE"))
                {
                    sqlTratado = sqlTratado.Replace(";", "");
                }

                Conexao.GetInstance().setInternal(true);
                Conexao.GetInstance().ManipulasiData(sqlTratado);
                return string.Empty;
            }
            catch (Exception ex)
            {
                if (sql.Contains("TRY")) return string.Empty;
                else return ex.Message;
            }
        }

        private void AtualizaStatus(int id, DateTime data, string retorno, string erro)
        {
            // The error is cut to 2000 characters and stripped of quotes, because it is written
            // inside a quoted literal.
            if (erro != string.Empty) { erro = FormataString(erro, 2000); }
            string sql = $@"Update GER_SCRIPTS_DMS set data_execucao = '{data}', retorno_execucao = '{retorno}', 
                                 retorno_enviado = 'N' , erro_execucao = '{erro}' where id = {id} ";
            Conexao.GetInstance().setInternal(true);
            Conexao.GetInstance().ManipulasiData(sql);

        }

        private static string FormataString(string texto, int tamanhoMax)
        {
            // Removes single quotes and colons before truncating. For example, "can't: x" becomes
            // "cant x".
            string erroSemAspas = texto.Replace("'", "");
            erroSemAspas = erroSemAspas.Replace(":", "");
            if (erroSemAspas.Length > tamanhoMax)
            {
                erroSemAspas = erroSemAspas.Substring(0, tamanhoMax);
            }
            return erroSemAspas;
        }

        private void EnviaRetorno()
        {
            // Each script is posted on its own. Only a completed response marks it as sent;
            // otherwise it stays 'N' and is retried in a later cycle.
            List<GerScriptsDmsModel> enviaRetorno = GetExecutados();
            var clienteApi = new RestClient("http://scripts-server.example:8082/api/LogScriptDMS/NovoLogScript");
            clienteApi.Timeout = -1;
            foreach (var script in enviaRetorno)
            {
                var request = new RestRequest(Method.POST);
                CorpoEnviaRetornoScripts corpo = new CorpoEnviaRetornoScripts();
                corpo.idScript = script.id.ToString();
                corpo.concessionaria = GetCNPs()[0].codigo_cnp;
                // data_execucao is converted to text and back to DateTime for the body's
                // dataAlteracao field.
                corpo.dataAlteracao = Convert.ToDateTime(script.data_execucao.ToString());
                corpo.identificadorScript = script.identificacao;
                // A success sends a fixed message. An error sends the stored text after a fixed
                // series of replacements, applied in order so that each one sees the output of the
                // one before.
                if (script.retorno_execucao == "S")
                    corpo.menssagem = "Script executado com sucesso.";
                else
                {
                    corpo.menssagem = script.erro_execucao;
                    corpo.menssagem = corpo.menssagem.Replace(",\":\",", ":"); //tratar erro
                    corpo.menssagem = corpo.menssagem.Replace("\"{\",", "{");
                    corpo.menssagem = corpo.menssagem.Replace(",\"}\"", "},");
                    corpo.menssagem = corpo.menssagem.Replace("},]", "}]");
                }
                // The revenda, CNP and version lookups run once per script, and each [0] needs at
                // least one row.
                Revenda revenda = GetRevenda()[0]; 
                corpo.cnpj = revenda.cnpj;
                corpo.nomeFantasia = revenda.nome_fantasia;
                corpo.tipoBanco = Conexao.BancoDados();
                corpo.versaoBanco = GetVersaoBase()[0].versao;
                corpo.retornoExecucao = script.retorno_execucao;
                request.AddJsonBody(corpo);
                IRestResponse response = clienteApi.Execute(request);
                if (response.ResponseStatus == ResponseStatus.Completed) //verificando se realmente validou
                {
                    AtualizaEnviado(script.id);
                }
            }
        }

        private List<GerScriptsDmsModel> GetExecutados()
        {
            string banco = Conexao.BancoDados();
            // Selects scripts with a result ('S' or 'E') that has not been reported yet.
            string sql = @"select id , 
                                        identificacao , 
                                        data_execucao,
                                        retorno_execucao,
                                        erro_execucao,
                                        retorno_enviado
                                 from GER_SCRIPTS_DMS 
								 where retorno_execucao <> 'N' and retorno_enviado = 'N' ";

            Conexao.GetInstance().setInternal(true);
            return Conexao.GetInstance().ObterLista<GerScriptsDmsModel>(sql, true);

        }

        public void PostGerScriptsDms(GerScriptsDmsModel model)
        {
            // Base64 is taken from the model's sql byte array. A null array throws before anything
            // is written.
            string base64 = Convert.ToBase64String(model.sql);
            string sql = @"
                                  insert into GER_SCRIPTS_DMS 
                                      ( id , 
                                        identificacao , 
                                        id_usuario,
                                        data_alteracao,
                                        versao,
                                        data_execucao,
                                        retorno_execucao,
                                        erro_execucao,
                                        retorno_enviado)
                                  values
                                      ( :id , 
                                        :identificacao , 
                                        :id_usuario,
                                        :data_alteracao,
                                        :versao,
                                        :data_execucao,
                                        'N',
                                        :erro_execucao,
                                        'N')";
            Conexao.GetInstance().setInternal(true);
            Conexao.GetInstance().Execute<GerScriptsDmsModel>(sql, model);

            // The body row uses the script id both as its own id and as id_script_dms. That is the
            // link GetGerScriptsCompleto joins on.
            sql = @"
                            insert into GER_SCRIPTS_DMS_SQL 
                                      ( id , 
                                        id_script_dms,
                                        sql_dms )
                            values
                                      ( :id , 
                                        :id , 
                                        '" + base64 + "')";
            Conexao.GetInstance().setInternal(true);
            Conexao.GetInstance().Execute<GerScriptsDmsModel>(sql, model);
        }

        /// <summary>
        /// The body row is deleted first and then the header, both by the same id.
        /// </summary>
        public void DeleteGerScriptsDms(int id)
        {
            string sql = $@"delete from GER_SCRIPTS_DMS_SQL 
                            where id = {id}";
            Conexao.GetInstance().setInternal(true);
            Conexao.GetInstance().ManipulasiData(sql);
            

            sql = $@"delete from GER_SCRIPTS_DMS 
                     where id = {id}";
            Conexao.GetInstance().setInternal(true);
            Conexao.GetInstance().ManipulasiData(sql);
        }

        public void PutGerScriptsDms(int id, GerScriptsDmsModel model)
        {
            string base64 = Convert.ToBase64String(model.sql);
            // Resetting both flags to 'N' makes an updated script run and report again.
            string sql = $@"update GER_SCRIPTS_DMS set  
                                 identificacao = :identificacao, id_usuario = :id_usuario, 
                                 data_alteracao = :data_alteracao, versao = :versao,
                                 retorno_execucao = 'N', retorno_enviado = 'N'
                                 where id = {id} ";

            Conexao.GetInstance().setInternal(true);
            Conexao.GetInstance().Execute<GerScriptsDmsModel>(sql, model);
            // The body is replaced only when the Base64 text is non-empty. An empty sql array
            // keeps the old body.
            if (!string.IsNullOrEmpty(base64))
            {
                sql = $@"update GER_SCRIPTS_DMS_SQL set  
                              sql_dms = '{base64}'                                         
                              where id = {id} ";

                Conexao.GetInstance().setInternal(true);
                Conexao.GetInstance().Execute<GerScriptsDmsModel>(sql, model);
            }

        }

        /// <summary>
        /// Returns ids not yet successful, in ascending order. With repetirComErros false, scripts
        /// marked 'E' are left out too, so only 'N' remains.
        /// </summary>
        public List<IdSql> GetGerScriptsDms(bool repetirComErros)
        {
            string banco = Conexao.BancoDados();
            string sql = @"select id 
                                 from GER_SCRIPTS_DMS 
								 where RETORNO_EXECUCAO <> 'S' ";
            if (!repetirComErros)
            {
                sql += @" and RETORNO_EXECUCAO <> 'E' ";
            }
            sql += @" order by ID ";

            Conexao.GetInstance().setInternal(true);
            return Conexao.GetInstance().ObterLista<IdSql>(sql, true);

        }
        /// <summary>
        /// IdsId goes into the IN clause exactly as given. The left join keeps a script that has no
        /// body row and gives it a null sqltxt.
        /// </summary>
        private List<GerScriptsDmsModel> GetGerScriptsCompleto(string IdsId)
        {
            string banco = Conexao.BancoDados();
            string sql = @"select a.id , 
                                        a.identificacao , 
                                        b.sql_dms as sqltxt, 
                                        a.id_usuario,
                                        a.data_alteracao,
                                        a.versao,
                                        a.data_execucao,
                                        a.retorno_execucao,
                                        a.erro_execucao,
                                        a.retorno_enviado
                                 from GER_SCRIPTS_DMS a
								 left join GER_SCRIPTS_DMS_SQL b ON(a.id = b.id_script_dms)
								 where a.id in (" + IdsId + ") order by a.id ";

            Conexao.GetInstance().setInternal(true);
            return Conexao.GetInstance().ObterLista<GerScriptsDmsModel>(sql, true);

        }

        private void AtualizaEnviado(int id)
        {
            // Marks the script as reported, so GetExecutados no longer returns it.
            string sql = $@"update GER_SCRIPTS_DMS set  
                                 retorno_enviado = 'S'
                                 where id = '{id}' ";

            Conexao.GetInstance().setInternal(true);
            Conexao.GetInstance().ManipulasiData(sql);
        }

        private List<CNP> GetCNPs()
        {
            // Always reads empresa 1, and callers use only the first code.
            string sql = "Select CODIGO_CNP as codigo_cnp from GER_EMPRESA where EMPRESA = 1";

            Conexao.GetInstance().setInternal(true);
            return Conexao.GetInstance().ObterLista<CNP>(sql, false);
        }

        private List<Versao> GetVersaoBase()
        {
            string sql = "Select VERSAO as versao from GER_DBVERSAO";

            Conexao.GetInstance().setInternal(true);
            return Conexao.GetInstance().ObterLista<Versao>(sql, false);
        }

        private List<Revenda> GetRevenda()
        {
            // Always reads empresa 1, revenda 1, which supplies the CNPJ and trade name in every
            // report.
            string sql = @"Select CNPJ as cnpj, NOME_FANTASIA as nome_fantasia from GER_REVENDA
                                 WHERE EMPRESA = 1 AND REVENDA = 1";

            Conexao.GetInstance().setInternal(true);
            return Conexao.GetInstance().ObterLista<Revenda>(sql, false);
        }

        /// <summary>
        /// True only when no local row has this id.
        /// </summary>
        private bool PodeInserir(int idSql)
        {
            string sql = $"Select id from GER_SCRIPTS_DMS where id = {idSql}";

            Conexao.GetInstance().setInternal(true);
            IdSql retorno = Conexao.GetInstance().Obter<IdSql>(sql, false);
            return (retorno == null);
        }

        /// <summary>
        /// False when the row is missing or already 'S'. A row in 'E' or 'N' returns true, so a
        /// server change replaces it and resets it to pending.
        /// </summary>
        private bool PodeAtualizar(int idSql)
        {
            string sqlAdd = this.sql + $" where id = {idSql}";
            Conexao.GetInstance().setInternal(true);
            GerScriptsDmsModel script = Conexao.GetInstance().Obter<GerScriptsDmsModel>(sqlAdd, true);
            if (script == null) return false;
            return (script.retorno_execucao != "S");
        }

        /// <summary>
        /// Unlike the private queries, the two listing methods do not call setInternal before
        /// running.
        /// </summary>
        public List<GerScriptsDmsModel> GetGerScriptsComErro()
        {
            string sqlAdd = this.sql + " where RETORNO_EXECUCAO = 'E' ";
            return Conexao.GetInstance().ObterLista<GerScriptsDmsModel>(sqlAdd, true);

        }
        public List<GerScriptsDmsModel> GetGerScriptsSucesso()
        {
            string sqlAdd = this.sql + " where RETORNO_EXECUCAO = 'S' ";
            return Conexao.GetInstance().ObterLista<GerScriptsDmsModel>(sqlAdd, true);

        }

        /// <summary>
        /// Body of the fetch request: the timestamp is sent already formatted as a string, along
        /// with one CNP code.
        /// </summary>
        private class CorpoObterSQLsScripts
        {
            public string ultimoRequest;
            public string cnp;
        }

        /// <summary>
        /// Body of one per-script report sent by EnviaRetorno.
        /// </summary>
        private class CorpoEnviaRetornoScripts
        {
            public string idScript;
            public string concessionaria;
            public DateTime dataAlteracao;
            public string identificadorScript;
            public string menssagem;
            public string nomeFantasia;
            public string cnpj;
            public string tipoBanco;
            public string versaoBanco;
            public string retornoExecucao;
        }
    }

    /// <summary>
    /// This public shape carries an array of CNP codes and a DateTime timestamp, not a single code
    /// and a preformatted string.
    /// </summary>
    public class CorpoObterSQLs
    {
        public string[] cnp;
        public DateTime ultimoRequest;
    }

    public class CorpoEnviaRetorno
    {
        public string empresa;
        public List<object> valores;
        public string sqlDmsIdentificador;
    }
}
