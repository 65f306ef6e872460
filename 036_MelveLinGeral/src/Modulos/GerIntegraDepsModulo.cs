/*
 * Runs a remote credit check for a business client and reports the outcome as a pipe-separated
 * message. Settings come from GER_INTEGRA_DEPS through ObterParametrosDeps, and the four Preparar
 * helpers choose production or homologation values from them. ConsultarAnaliseCreditoDepsAsync
 * then gets a bearer token from GetTokenDeps and builds the client's receivables with
 * BuscarContasReceber, using the SQL from MontaSqlContasReceber. It posts the detailed list and
 * then the summarized figures, and the TratarRetorno helpers render the reply as text. Each step
 * appends to dated temp-folder text files through Log when the logging flag is 'S', and a shared
 * monitor model gathers the call's outcome for GravarMonitorLogs.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using MelveLin.DTO.Models;
using MelveLin.Infra.Modulos;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text;
using System.Threading.Tasks;
using MelveLin.DTO.Models.Financeiro.Integracao.Deps;
using MelveLin.SisLog.Modulo;
using MelveLin.Utils;
using MelveLin.DTO.Models.SisLog;


namespace MelveLin.Geral.Modulos
{
    public class GerIntegraDepsModulo : BaseModulo
    {
        #region Variaveis Locais

        /// <summary>
        /// Each prefix is joined with today's date in FORMATO_DATA plus ".txt", so each step writes
        /// to its own file and a new file starts every day, e.g. "Autenticar_" followed by the
        /// yyyy-MM-dd date.
        /// </summary>
        private const string AUTENTICAR_LOG = "Autenticar_";
        private const string CONSULTA_DEPS_LOG = "ConsultaDeps_";
        private const string CONTAS_RECEBER_DETALHADO_LOG = "ContasReceberDetalhado_";
        private const string FORMATO_DATA = "yyyy-MM-dd";

        #endregion

        /// <summary>
        /// Returns the one settings row for the empresa/revenda pair, with both the production and
        /// the homologation credentials, so callers pick the set that matches DepsAtivo.
        /// </summary>
        public FinDepsParametrosModel ObterParametrosDeps(int empresa, int revenda)
        {
            var SQL = @"SELECT GID.EMPRESA AS Empresa,
                               GID.REVENDA AS Revenda,
                               GID.ATIVO AS DepsAtivo,
                               GID.ENDPOINTHOMOLOGACAO AS DepsEndpointHomologacao,
                               GID.USUARIOHOMOLOGACAO AS DepsUsuarioHomologacao,
                               GID.SENHAHOMOLOGACAO AS DepsSenhaHomologacao,
                               GID.ENDPOINTPRODUCAO AS DepsEndpointProducao,
                               GID.USUARIOPRODUCAO AS DepsUsuarioProducao,
                               GID.SENHAPRODUCAO AS DepsSenhaProducao,
                               GID.IDENTIFICADORHOMOLOGACAO AS DepsIdentificadorHomologacao,
                               GID.IDENTIFICADORPRODUCAO AS DepsIdentificadorProducao,
                               GID.VERSAO AS DepsVersao,
                               GID.GRAVA_LOG As DepsGravaLog
					     FROM GER_INTEGRA_DEPS GID
                        WHERE GID.EMPRESA = :empresa
                          AND GID.REVENDA = :revenda";

            return DbContext.Obter<FinDepsParametrosModel>(SQL, new { empresa, revenda });
        }

        /// <summary>
        /// Decides whether a sale must go through the remote credit check. It returns true only
        /// when the integration is active, the client is a legal entity ('J'), and either the
        /// caller passes "S" or the contact's payment condition is flagged for the check. Any other
        /// combination returns false.
        /// </summary>
        public bool UtilizaIntegracaoDeps(int empresa, int revenda, int cliente, string verificaCreditoDeps, long contato)
        {
            bool boRetorno = false;

            // COALESCE turns a NULL ATIVO into 'N', so an unset flag, like a missing row, fails
            // the check below and the method returns false.
            string SQL = @"SELECT COALESCE(GID.ATIVO, 'N') AS DepsAtivo
					      FROM GER_INTEGRA_DEPS GID
                         WHERE GID.EMPRESA = :empresa
                           AND GID.REVENDA = :revenda";
            var integraDeps = DbContext.ObterScalar<string>(SQL, new { empresa, revenda });

            // Only 'P' and 'H' enable the check; any other stored letter leaves boRetorno false.
            if (integraDeps == "P" || integraDeps == "H") //producao ou homologacao
            {
                SQL = @"SELECT FISJUR
					      FROM FAT_CLIENTE 
                         WHERE CLIENTE = :cliente";

                // Clients whose FISJUR is not 'J', or who have no FAT_CLIENTE row, skip the check
                // entirely.
                if (DbContext.ObterScalar<string>(SQL, new { cliente }) == "J")//B2B
                {
                    // An explicit "S" from the caller forces the check without looking at the
                    // payment condition.
                    if (verificaCreditoDeps == "S")
                    {
                        boRetorno = true;
                    }
                    else
                    {
                        // Counts the flagged conditions on the contact's first payment line
                        // (CONTADOR = 1) only. A single match, e.g. a count of 1, is enough to
                        // return true.
                        SQL = @"SELECT COUNT(CP.CONDICAO) 
                                  FROM OFI_FORMA_PAGAMENTO FP, FAT_CONDICAO_PAGAMENTO CP
                                 WHERE FP.EMPRESA   =  :empresa 
                                   AND FP.REVENDA   =  :revenda
                                   AND FP.CONTATO   =  :contato 
                                   AND FP.CONTADOR  =  1 
                                   AND CP.EMPRESA   = FP.EMPRESA 
                                   AND CP.CONDICAO  = FP.CONDICAO 
                                   AND CP.VERIFICA_CREDITO_DEPS = 'S'";

                        if (DbContext.ObterScalar<int>(SQL, new { empresa, revenda, contato }) > 0)
                        {
                            boRetorno = true;
                        }
                    }
                }
            }

            return boRetorno;
        }

        /// <summary>
        /// Loads the name and a 14-character document for a client. Only tipo 'S' builds a query;
        /// any other tipo returns an object with just Cliente set, leaving Nome and Documento
        /// unset.
        /// </summary>
        public FinDepsCliente BuscarClienteIntegrarDeps(int Cliente, char tipo)
        {
            FinDepsCliente retorno = new FinDepsCliente { Cliente = Cliente };

            string sql = "";
            if (tipo == 'S') //B2B
            {
                sql = @"SELECT FC.CLIENTE as Cliente, FC.NOME as Nome, ";

                // Both dialects left-pad the CGC with zeros to 14 characters. For example, 1234567
                // becomes "00000001234567". Any database that is not SQL Server takes the LPAD
                // branch.
                if (DbContext.IsSqlServer())
                {
                    sql += @"      RIGHT(replicate('0', 14) + CAST (FPJ.CGC AS VARCHAR(14)), 14) ";
                }
                else // IsOracle
                {
                    sql += @"      LPAD(CAST (FPJ.CGC AS VARCHAR(14)), 14, '0') ";
                }

                // The FISJUR = 'J' filter and the inner join mean that a non-legal-entity client,
                // or one without a FAT_PESSOA_JURIDICA row, matches no row.
                sql +=  @"    as Documento
                         FROM FAT_CLIENTE FC JOIN FAT_PESSOA_JURIDICA FPJ ON FPJ.CLIENTE = FC.CLIENTE
                        WHERE  FC.FISJUR = 'J' AND FC.CLIENTE = :Cliente";
            }
           
            if (sql != "")
            {
                retorno = DbContext.Obter<FinDepsCliente>(sql, new { Cliente });
            }

            return retorno;
        }

        /// <summary>
        /// Runs the whole credit check and returns user-facing text whose segments start with "|".
        /// An authentication failure, a "not found" reply, another failure or a reply listing
        /// restrictions each yields a different message. Exceptions inside the try are logged and
        /// recorded, and the method then returns whatever text was built so far, often "".
        /// </summary>
        public async Task<string> ConsultarAnaliseCreditoDepsAsync(FinDepsConsultaAnaliseCreditoRequestModel model)
        {
            string retorno = "";

            FinDepsMonitorLogsModel monitor = new FinDepsMonitorLogsModel {
                Empresa = model.Empresa,
                Revenda = model.Revenda,
                Processo = EnumListaProcessos.IntegracaoDeps
            };
            // Runs before the try block, so a failure loading settings reaches the caller rather
            // than the exception log; gravarLog is taken here because the catch block needs it.
            FinDepsParametrosModel deps = ObterParametrosDeps(model.Empresa, model.Revenda);
            var gravarLog = deps.DepsGravaLog; 
            try
            {
                Log("Inicializando Processo de Integrar com a Consulta de Credito na Deps", @"ConsultarAnaliseCreditoDeps_" + DateTime.Now.ToString(FORMATO_DATA) + @".txt", gravarLog);

                // DepsAtivo 'P' selects the production identifier; any other value, including 'H',
                // selects homologation.
                string identificadorProduto = PrepararIdentificadorProduto(deps.DepsAtivo, deps.DepsIdentificadorProducao, deps.DepsIdentificadorHomologacao);
                // Kept on the monitor and appended to its description in GravarMonitorLogs, so
                // every recorded entry shows which environment ran.
                monitor.Ambiente = " Ambiente > " + deps.DepsAtivo.ToString();
                FinDepsCliente cliente = BuscarClienteIntegrarDeps(model.Cliente, 'S');
                string responseBody;
                FinAuthDeps tokenInfo = new FinAuthDeps
                {
                    Email = PrepararEmail(deps.DepsAtivo, deps.DepsUsuarioProducao, deps.DepsUsuarioHomologacao),
                    Senha = PrepararSenha(deps.DepsAtivo, deps.DepsSenhaProducao, deps.DepsSenhaHomologacao)
                };
                // The stored password is decrypted only here, right before it goes into the
                // authentication request body.
                tokenInfo.Senha = BeltaroUtilsComponentes.DeCript(tokenInfo.Senha);

                // The API base is the selected endpoint plus "/api/v" and the trimmed version.
                // With version "1", the token address becomes endpoint + "/api/v1/conta/entrar".
                string endPointApi = PrepararEndPointApi(deps.DepsAtivo, deps.DepsEndPointProducao.Trim(), deps.DepsEndPointHomologacao.Trim());

                endPointApi = endPointApi + "/api/v" + deps.DepsVersao.Trim();
                string urlFull = endPointApi + "/conta/entrar";

                // PEGAR O TOKEN DE AUTENTICACAO
                monitor.Operacao = EnumListaOperacoes.GET;
                Log("Buscando Token de autenticar na Deps", AUTENTICAR_LOG + DateTime.Now.ToString(FORMATO_DATA) + @".txt", gravarLog);
                // GetTokenDeps posts the email and password as JSON and hands back the raw
                // response. Its status decides between the main path and the authentication-error
                // message below.
                HttpResponseMessage responseToken = await GetTokenDeps(urlFull, tokenInfo, gravarLog);
                Log("Finalizada a busca do Token de autenticar na Deps" + "\r\nStatus do retorno: " + ((int)responseToken.StatusCode).ToString(), AUTENTICAR_LOG + DateTime.Now.ToString(FORMATO_DATA) + @".txt", gravarLog);
                // The monitor starts with the token call's status and body; the consultation step
                // overwrites them when it is reached.
                var statusCodeMonitor = (int)responseToken.StatusCode;
                var jsonEnvioMonitor = "";
                responseBody = await responseToken.Content.ReadAsStringAsync();

                if (responseToken.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    Log("Extraindo a informação do Token de autenticar da Deps", AUTENTICAR_LOG + DateTime.Now.ToString(FORMATO_DATA) + @".txt", gravarLog);

                    // The same query string goes on both later posts: the detailed receivables
                    // upload and the credit consultation.
                    string query = $"?documento={cliente.Documento}&identificadorProduto={identificadorProduto}&reutilizarDadosExistentes=false";

                    // Extrair a informação do token
                    JObject dataToken = JObject.Parse(await responseToken.Content.ReadAsStringAsync());
                    Log("Capturando o access_token da Deps", AUTENTICAR_LOG + DateTime.Now.ToString(FORMATO_DATA) + @".txt", gravarLog);
                    // The token is read from the "access_token" property. A reply without it makes
                    // this line throw, and the catch records that as an exception.
                    string token = dataToken.GetValue("access_token").Value<string>();
                    Log("Processou a busca do token da Deps", AUTENTICAR_LOG + DateTime.Now.ToString(FORMATO_DATA) + @".txt", gravarLog);

                    Log("Buscar os dados de Contas a Receber a seren enviados para a Deps", @"ContasReceber_" + DateTime.Now.ToString(FORMATO_DATA) + @".txt", gravarLog);
                    // Builds both payloads in one pass over the client's titles: the per-title
                    // list for the detailed upload and the averages and totals for the
                    // consultation body.
                    BuscarContasReceber(model.Empresa, model.Revenda, cliente, out FinDepsContasReceber dadosContasReceber, out ContasReceberResumido? contasReceberResumido);
                    Log("Processou a busca dos dados de Contas a Receber a seren enviados para a Deps", @"ContasReceber_" + DateTime.Now.ToString(FORMATO_DATA) + @".txt", gravarLog);

                    // One client carries the bearer token for both remaining posts, so the header
                    // is set once before either call.
                    var httpClient = new HttpClient();
                    httpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", token);

                    //" ENVIAR A CONTA A RECEBER DO CLIENTE PARA A DEPS
                    monitor.Operacao = EnumListaOperacoes.PUT;
                    // The detailed upload's result only changes the wording of the final message.
                    // A failed upload does not stop the credit consultation that follows.
                    bool enviadoContaReceberDetalhado = await EnviarContasReceberDetalhadoAsync(dadosContasReceber, gravarLog, httpClient, cliente.Documento, identificadorProduto, query);

                    //" PEGAR INFORAMCAO PARA CONSULTAR A ANALISE DE CREDITO DO CLIENTE 
                    Log("Preparando os dados de consultar o credito do cliente na Deps", CONSULTA_DEPS_LOG + DateTime.Now.ToString(FORMATO_DATA) + @".txt", gravarLog);
                    // The body has the shape
                    // {"dadosConsulta":{"dataReferencia":now,"contasReceberResumido":{...}}}, so
                    // the summary is nested under dadosConsulta.
                    JsonContent dataConsulta = JsonContent.Create(
                        new
                        {
                            dadosConsulta = new
                            {
                                dataReferencia = DateTime.Now,
                                contasReceberResumido = contasReceberResumido,
                            }
                        });

                    // ENVIAR PARA CONSULTAR A ANALISE DE CREDITO DO CLIENTE
                    urlFull = endPointApi + "/consultas/depsmix";
                    // The anonymous object is serialized again with Newtonsoft.Json, so the text
                    // written to the log and saved on the monitor is exactly the text that is
                    // posted.
                    StringContent? content = ToRequest(dataConsulta.Value);
                    Log("Enviando os dados para consultar o credito do cliente na Deps" 
                        + "\r\nURL > " + urlFull 
                        + "\r\ndocumento >  " + cliente.Documento 
                        + "\r\nidentificadorProduto > " + identificadorProduto 
                        + "\r\nquery > " + query 
                        + "\r\ndataConsulta > " + content.ReadAsStringAsync().Result
                        , CONSULTA_DEPS_LOG + DateTime.Now.ToString(FORMATO_DATA) + @".txt", gravarLog);

                    monitor.Operacao = EnumListaOperacoes.POST;
                    var responseConsulta = await httpClient.PostAsync(urlFull + query, content);
                    Log("Dados de consultar o credito do cliente enviados para a Deps", CONSULTA_DEPS_LOG + DateTime.Now.ToString(FORMATO_DATA) + @".txt", gravarLog);

                    var retornoConsulta = await responseConsulta.Content.ReadAsStringAsync();
                    Log("Dados de retorno da consulta do credito do cliente na Deps" + "\r\nStatus do retorno > " + ((int)responseConsulta.StatusCode).ToString()
                        + "\r\nConteudo do retorno > " + retornoConsulta
                        , CONSULTA_DEPS_LOG + DateTime.Now.ToString(FORMATO_DATA) + @".txt", gravarLog);

                    // From here on the monitor describes the consultation call, not the token
                    // call.
                    statusCodeMonitor = (int)responseConsulta.StatusCode;
                    jsonEnvioMonitor = content.ReadAsStringAsync().Result;
                    responseBody = await responseConsulta.Content.ReadAsStringAsync();

                    // A failed status does not always mean an error. A body containing "Consulta
                    // não encontrada" means the document has no record and is reported as no
                    // restrictions. Any other failure is reported as "could not analyse".
                    if (!responseConsulta.IsSuccessStatusCode) // Qualquer outro status code, menos o 200 (ok), tratar o retorno da Deps
                    {
                        if (retornoConsulta.Contains("Consulta não encontrada"))
                        {
                            // The result starts with "|OK", e.g. "|OK Cliente [Name] sem
                            // restricoes na Deps.||" before any upload note is added.
                            retorno = "|OK Cliente [" + cliente.Nome + "] sem restricoes na Deps."; //  CPF/CNPJ nunca foi consultado!
                            retorno += "|";
                            if (enviadoContaReceberDetalhado)
                            {
                                retorno += "| Contas a Receber Detalhado enviado para a Deps.";
                            }
                        }
                        else
                        {
                            // Uses += on the empty initial value, so the text starts with "| Nao
                            // foi possivel…" and points the user to the web log screen.
                            retorno += "| Nao foi possivel analisar o credito na Deps de [" + cliente.Nome + "].";
                            retorno += "| Favor verificar em MelveLin > Configuração > Consulta Log Web";
                        }
                    }
                    else
                    {
                        // A success status is read as a reply that carries restriction data, so
                        // the text starts with the "com restricoes" header and the parsed details
                        // follow.
                        retorno = "| Cliente [" + cliente.Nome + "] com restricoes na Deps.";
                        retorno += "| ";

                        // Obtém  os parametros string "constraints.restricoes_cheques_alertas_adicionais_activerecorddto.items.$values.mensagem"
                        var objResponse = JsonConvert.DeserializeObject<RetornoAnaliseCreditoDeps>(retornoConsulta);

                        retorno += TratarRetornoComRestricao(dataConsulta != null, enviadoContaReceberDetalhado, objResponse);
                    }
                }
                else
                {
                    // Não foi possível buscar o Token de autenticar na Deps
                    retorno = "| Nao foi possivel analisar o credito na Deps, de [" + cliente.Nome + "]";
                    // The token call failed, so the text sends the user to check the stored
                    // credentials. Its status and body go to the authentication log.
                    retorno += "| Favor verificar usuario e senha em";
                    retorno += "| MelveLin > Empresas e Revendas > aba Integracao Deps. ";
                    Log("Não foi possível buscar o Token de autenticar na Deps" + "\r\nSatus do retorno: " + ((int)responseToken.StatusCode).ToString()
                        + "\r\nConteudo do retorno: " + responseToken.Content.ReadAsStringAsync().Result + "\r\n", AUTENTICAR_LOG + DateTime.Now.ToString(FORMATO_DATA) + @".txt", gravarLog);
                }

                Log("Finalizado o Processo de Integrar com a Deps", @"ConsultarAnaliseCreditoDeps_" + DateTime.Now.ToString(FORMATO_DATA) + @".txt", gravarLog);
                // Runs only on the non-exception path. EndPointApi holds the last address used,
                // which is either the token URL or the consultation URL.
                monitor.Descricao = retorno;
                monitor.StatusCode = statusCodeMonitor;
                monitor.EndPointApi = urlFull;
                monitor.JsonBody = jsonEnvioMonitor;
                monitor.Content = responseBody;
                GravarMonitorLogs(EnumTipoResultadoRequisicaoHttp.RETORNO, monitor);
            }
            catch (Exception e)
            {
                // The message and stack trace go both to the monitor's description and to a
                // separate dated error log file.
                var msgErro = "Finalizado o Processo de Integrar com a Deps, ocorrendo o erro " +
                    "\r\nMessage > " + e.Message.ToString() +
                    "\r\nStackTrace > " + e.StackTrace.ToString();
                monitor.Descricao = msgErro;
                GravarMonitorLogs(EnumTipoResultadoRequisicaoHttp.EXCECAO, monitor);

                Log(msgErro, @"ConsultarAnaliseCreditoDepsErro_" + DateTime.Now.ToString(FORMATO_DATA) + @".txt", gravarLog);

            }

            return retorno;
        }

        #region Metodos Locais

        /// <summary>
        /// Uploads the per-title receivables with the bearer client and returns true only for a 2xx
        /// reply. A null payload returns false without sending anything. The payload built by
        /// BuscarContasReceber is never null, even when it holds no titles.
        /// </summary>
        private async Task<bool> EnviarContasReceberDetalhadoAsync(FinDepsContasReceber dadosContasReceber, char gravarLog, HttpClient httpClient,
            string documento, string identificadorProduto, string query)
        {
            bool retorno = false;

            if (dadosContasReceber != null)
            {
                Log("Preparando os dados de Contas a Receber Detalhado para enviar à Deps", CONTAS_RECEBER_DETALHADO_LOG + DateTime.Now.ToString(FORMATO_DATA) + @".txt", gravarLog);
                StringContent? content = ToRequest(dadosContasReceber);

                Log("Enviando os dados de Contas a Receber Detalhado do cliente para Deps" +
                    "\r\nURL > " + "https://contas-receber.deps.com.br/api/v1/contas-receber/detalhado" +
                    "\r\ndocumento >  " + documento +
                    "\r\nidentificadorProduto > " + identificadorProduto +
                    "\r\nquery > " + query +
                    "\r\nDados Enviados > " + content.ReadAsStringAsync().Result
                    , CONTAS_RECEBER_DETALHADO_LOG + DateTime.Now.ToString(FORMATO_DATA) + @".txt", gravarLog);

                // The upload goes to a fixed address, not to the configured endpoint, with the
                // shared query string appended.
                var responseContasReceberDetalhado = await httpClient.PostAsync("https://contas-receber.deps.com.br/api/v1/contas-receber/detalhado" + query, content);
                Log("Processado o envio de Contas a Receber Detalhado para a Deps", CONTAS_RECEBER_DETALHADO_LOG + DateTime.Now.ToString(FORMATO_DATA) + @".txt", gravarLog);

                var retornoContasReceberDetalhado = await responseContasReceberDetalhado.Content.ReadAsStringAsync();
                Log("Dados de retorno do Contas a Receber Detalhado do cliente na Deps" + "\r\nStatus do retorno > " + ((int)responseContasReceberDetalhado.StatusCode).ToString()
                    + "\r\nConteudo do retorno > " + retornoContasReceberDetalhado
                    , CONTAS_RECEBER_DETALHADO_LOG + DateTime.Now.ToString(FORMATO_DATA) + @".txt", gravarLog);

                if (responseContasReceberDetalhado.IsSuccessStatusCode)
                {
                    retorno = true;
                }
                Log("Finalizado o envio dos dados de Contas a Receber Detalhado"
                    , CONTAS_RECEBER_DETALHADO_LOG + DateTime.Now.ToString(FORMATO_DATA) + @".txt", gravarLog);
            }

            return retorno;

        }

        /// <summary>
        /// 'P' picks the production value; 'H', any other letter and null all pick homologation.
        /// The three helpers below use the same rule.
        /// </summary>
        private string PrepararIdentificadorProduto(char? depsAtivo, string depsIdentificadorProducao, string depsIdentificadorHomologacao)
        {
            return depsAtivo == 'P' ? depsIdentificadorProducao : depsIdentificadorHomologacao;
        }

        private string PrepararEmail(char? depsAtivo, string depsUsuarioProducao, string depsUsuarioHomologacao)
        {
            return depsAtivo == 'P' ? depsUsuarioProducao : depsUsuarioHomologacao;
        }

        private string PrepararSenha(char? depsAtivo, string depsSenhaProducao, string depsSenhaHomologacao)
        {
            return depsAtivo == 'P' ? depsSenhaProducao : depsSenhaHomologacao;
        }

        private string PrepararEndPointApi(char? depsAtivo, string depsEndPointProducao, string depsEndPointHomologacao)
        {
            // Trims the chosen endpoint so that appending "/api/v…" does not leave spaces in the
            // URL.
            return depsAtivo == 'P' ? depsEndPointProducao.Trim() : depsEndPointHomologacao.Trim();
        }

        /// <summary>
        /// Builds the restriction part of the message. Optional notes about what was sent come
        /// first, then a "| " divider, then cheques, pending items, civil actions and protests, in
        /// that order. A section with nothing to report adds nothing.
        /// </summary>
        private string TratarRetornoComRestricao(bool dataConsulta, bool enviadoContaReceberDetalhado, RetornoAnaliseCreditoDeps objResponse)
        {
            string retorno = "";

            if (dataConsulta)
            {
                retorno += "| Contas a Receber Resumido enviado para Deps.";
            }

            if (enviadoContaReceberDetalhado)
            {
                retorno += "| Contas a Receber Detalhado foi para a Deps.";
            }

            retorno += "| ";
            retorno += TratarRetornoComRestricaoCheques(objResponse);
            retorno += TratarRetornoComRestricaoPendencias(objResponse);
            retorno += TratarRetornoComRestricaoAcoesCivis(objResponse);
            retorno += TratarRetornoComRestricaoProtestos(objResponse);

            return retorno;
        }

        private string TratarRetornoComRestricaoCheques(RetornoAnaliseCreditoDeps objResponse)
        {
            string retorno = "";

            // With no cheque section at all, neither the alert list nor the counts from
            // TratarRetornoComRestricaoChequesOutros are added.
            if (objResponse.RestricoesCheques != null)
            {
                if (objResponse.RestricoesCheques.Alertas != null && objResponse.RestricoesCheques.Alertas.Count > 0)
                {
                    retorno += "| Restricoes com cheques:";
                    StringBuilder constraintsBuilder = new StringBuilder();
                    foreach (var item in objResponse.RestricoesCheques.Alertas)
                    {
                        // Each alert message becomes its own " | " segment after the heading, e.g.
                        // "| Restricoes com cheques: | msg1 | msg2".
                        constraintsBuilder.Append(" | " + item.Mensagem);
                    }
                    retorno += constraintsBuilder.ToString();
                }

                retorno += TratarRetornoComRestricaoChequesOutros(objResponse);
            }

            return retorno;
        }

        /// <summary>
        /// Called only when RestricoesCheques is not null, so its fields can be read here without a
        /// check on the parent.
        /// </summary>
        private string TratarRetornoComRestricaoChequesOutros(RetornoAnaliseCreditoDeps objResponse)
        {

            string retorno = "";

            // Restricao de Cheques --> String --> objResponse.RestricoesCheques.AlertasV2
            if (objResponse.RestricoesCheques.AlertasV2 != null && objResponse.RestricoesCheques.AlertasV2.Alertas != null)
            {
                // This heading is added whenever the AlertasV2 list exists, even if it is empty;
                // messages follow only when the list has items.
                retorno += "| Restricoes com cheques:";
                StringBuilder constraintsBuilder = new StringBuilder();
                if (objResponse.RestricoesCheques.AlertasV2.Alertas.Count > 0)
                {
                    foreach (var item in objResponse.RestricoesCheques.AlertasV2.Alertas)
                    {
                        constraintsBuilder.Append(" | " + item.Mensagem);
                    }

                    retorno += constraintsBuilder.ToString();
                }
            }

            // ChequesDevolvidosSemFundo
            if (objResponse.RestricoesCheques.ChequesDevolvidosSemFundo != null)
            {
                // Each cheque count adds a segment only when it is above zero, so zero counts
                // leave no text.
                if (objResponse.RestricoesCheques.ChequesDevolvidosSemFundo.TotalCheques > 0)
                {
                    retorno += "| Total de Cheques Devolvidos: " + objResponse.RestricoesCheques.ChequesDevolvidosSemFundo.TotalCheques;
                }
            }

            // ChequesDevolvidosOutrosMotivos
            if (objResponse.RestricoesCheques.ChequesDevolvidosOutrosMotivos != null)
            {
                if (objResponse.RestricoesCheques.ChequesDevolvidosOutrosMotivos.TotalCheques > 0)
                {
                    retorno += "| Total de Cheques Devolvidos Outros Motivos: " + objResponse.RestricoesCheques.ChequesDevolvidosOutrosMotivos.TotalCheques;
                }
            }

            // ChequesSustados
            if (objResponse.RestricoesCheques.ChequesSustados != null)
            {
                if (objResponse.RestricoesCheques.ChequesSustados.Total > 0)
                {
                    retorno += "| Total de Cheques Sustados: " + objResponse.RestricoesCheques.ChequesSustados.Total;
                }
            }

            // ChequesDevolvidosInformadosUsuario
            if (objResponse.RestricoesCheques.ChequesDevolvidosInformadosUsuario != null)
            {
                if (objResponse.RestricoesCheques.ChequesDevolvidosInformadosUsuario.QuantidadeTotal > 0)
                {
                    retorno += "| Total de Cheques Devolvidos Informados Usuario: " + objResponse.RestricoesCheques.ChequesDevolvidosInformadosUsuario.QuantidadeTotal;
                }
            }


            return retorno;
        }
        /// <summary>
        /// Adds the pending-items count with its optional message. It then adds one " |
        /// Informante:" segment for each occurrence that names an informant, and skips occurrences
        /// whose Informante is null.
        /// </summary>
        private string TratarRetornoComRestricaoPendencias(RetornoAnaliseCreditoDeps objResponse)
        {
            string retorno = "";

            if (objResponse.PendenciasRestricoes != null)
            {
                // Nothing from this section, not even the occurrences, is added unless
                // TotalPendencias is above zero.
                if (objResponse.PendenciasRestricoes.TotalPendencias > 0)
                {
                    // Pendencias 
                    retorno += "| Total de Pendencias e Restricoes: " + objResponse.PendenciasRestricoes.TotalPendencias;

                    if (objResponse.PendenciasRestricoes.Mensagem != null)
                    {
                        retorno += " " + objResponse.PendenciasRestricoes.Mensagem;
                    }

                    StringBuilder PendenciasBuilder = new StringBuilder();

                    for (int i = 0; i < objResponse.PendenciasRestricoes.Ocorrencias.Count; i++)
                    {
                        var item = objResponse.PendenciasRestricoes.Ocorrencias[i];
                        if (item.Informante != null)
                        {
                            PendenciasBuilder.Append(" |    Informante: " + item.Informante);
                        }
                    }

                    retorno += PendenciasBuilder.ToString();
                }
            }

            return retorno;
        }
        /// <summary>
        /// Adds the civil-action count and, if present, its message, but only when TotalAcoes is
        /// above zero.
        /// </summary>
        private string TratarRetornoComRestricaoAcoesCivis(RetornoAnaliseCreditoDeps objResponse)
        {
            string retorno = "";

            if (objResponse.AcoesCiveis != null)
            {
                if (objResponse.AcoesCiveis.TotalAcoes > 0)
                {
                    retorno += "| Total de Acoes Civeis: " + objResponse.AcoesCiveis.TotalAcoes;

                    if (objResponse.AcoesCiveis.Mensagem != null)
                    {
                        retorno += " " + objResponse.AcoesCiveis.Mensagem;
                    }
                }
            }

            return retorno;
        }

        /// <summary>
        /// Adds the protest count only when it is above zero. Message is appended directly after
        /// the number, with no space between them.
        /// </summary>
        private string TratarRetornoComRestricaoProtestos(RetornoAnaliseCreditoDeps objResponse)
        {
            string retorno = "";

            if (objResponse.Protestos != null)
            {
                if (objResponse.Protestos.QuantidadeTotal > 0)
                {
                    retorno += "| Total de Protestos: " + objResponse.Protestos.QuantidadeTotal;
                    if (objResponse.Protestos.Message != null)
                    {
                        retorno += objResponse.Protestos.Message;
                    }
                }
            }

            return retorno;
        }

        /// <summary>
        /// Runs the receivables query for one client and fills two outputs: the per-title list and
        /// the summary with average days and money totals. When no title is found, the list is
        /// empty, the period and client fields stay unset, and every average and total is zero.
        /// </summary>
        private void BuscarContasReceber(int pEmpresa, int pRevenda, FinDepsCliente pCliente
            , out FinDepsContasReceber pDadosContasReceber
            , out ContasReceberResumido? pContasReceberResumido)
        {

            pDadosContasReceber = new FinDepsContasReceber();
            pDadosContasReceber.Detalhado = new List<FinDepsDetalhado>();

            var SQL = MontaSqlContasReceber();
            // The anonymous object's names match the :Empresa and :Cliente binds in
            // MontaSqlContasReceber. Revenda is not a bind, so titles of every revenda under the
            // empresa are included.
            var listaContasReceber = DbContext.ObterLista<FinDepsContasReceberCompleto>(SQL, new { Empresa = pEmpresa, Cliente = pCliente.Cliente });

            int qtdPagamentosVencidos = 0;
            int qtdPagamentosVencidosTotal = 0;
            int qtdPagamentosVencerTotal = 0;
            int somaDiasAtraso = 0;
            int somaDiasAtrasoTotal = 0;
            int somaDiasVencer = 0;
            double totalPago = 0;
            double totalVencido = 0;
            double totalVencer = 0;

            foreach (var registroContasReceber in listaContasReceber)
            {
                // The period and client fields are written on every row. PER_INI and PER_FIM come
                // from OVER() windows, so every row carries the same values and the last write
                // equals the first.
                pDadosContasReceber.Inicio = registroContasReceber.Inicio.ToString("yyyy-MM-ddTHH:mm:ss");
                pDadosContasReceber.Fim = registroContasReceber.Fim.ToString("yyyy-MM-ddTHH:mm:ss");
                pDadosContasReceber.ClienteId = pCliente.Cliente.ToString();
                pDadosContasReceber.TipoFiltro = "EMISSAO";

                // CodigoTitulo joins empresa, revenda and title number with pipes, e.g. empresa 1,
                // revenda 2 and title 345 give "1|2|345". Emission dates use the "T" separator,
                // while due and payment dates use a space, or "" when null.
                FinDepsDetalhado registro = new FinDepsDetalhado()
                {
                    Documento = pCliente.Documento,
                    CodigoTitulo = pEmpresa + "|" + pRevenda + "|" + registroContasReceber.NumeroTitulo.ToString(),
                    NumeroTitulo = registroContasReceber.NumeroTitulo,
                    DataEmissao = registroContasReceber.DataEmissao.ToString("yyyy-MM-ddTHH:mm:ss"),
                    DataVencimento = registroContasReceber.DataVencimento == null ? "" : registroContasReceber.DataVencimento.Value.ToString("yyyy-MM-dd HH:mm:ss"),
                    DataPagamento = registroContasReceber.DataPagamento == null ? "" : registroContasReceber.DataPagamento.Value.ToString("yyyy-MM-dd HH:mm:ss"),
                    Valor = registroContasReceber.Valor,
                    Saldo = registroContasReceber.Saldo,

                };
                pDadosContasReceber.Detalhado.Add(registro);

                // DiasAtraso is positive exactly when CalcDias is, so this count matches the SQL's
                // qtdPgVencidos.
                if (registroContasReceber.DiasAtraso > 0)
                {
                    qtdPagamentosVencidos += 1; // count(1) caso o calcula dias seja maior que zero
                }
                // These are assigned, not added, because qtdPgVencidos and qtdPgVencer are OVER()
                // counts repeated on every row.
                qtdPagamentosVencidosTotal = registroContasReceber.QtdPgVencidos;
                qtdPagamentosVencerTotal = registroContasReceber.QtdPgVencer;

                // ((sum da tabela temporaria com totalizador caso o calcula dias seja maior que zero:
                if (registroContasReceber.CalcDias > 0)
                {
                    // Both sums take the same positive days, so MediaDiasAtraso and
                    // MediaDiasVencido differ only if the two counts differ.
                    somaDiasAtraso += registroContasReceber.CalcDias;
                    somaDiasAtrasoTotal += registroContasReceber.CalcDias;
                }

                // sum da tabela temporaria com totalizador caso o calcula dias seja menor que zero:
                if (registroContasReceber.CalcDias < 0)
                {
                    // Titles not yet due have negative CalcDias, so somaDiasVencer and
                    // MediaDiasVencer come out negative. A title with CalcDias 0 adds to
                    // totalVencer but to neither count nor sum.
                    somaDiasVencer += registroContasReceber.CalcDias;
                }

                // Sum da tabela temporaria totalizador VAL_PAGAMENTO
                totalPago += registroContasReceber.TotalPago;

                // Sum da tabela temporaria totalizador totalVencido
                totalVencido += registroContasReceber.TotalVencido;

                // Sum da tabela temporaria totalizador totalVencer
                totalVencer += registroContasReceber.TotalVencer;
            }

            // The averages use integer division, which truncates toward zero. For example, overdue
            // days 5 and 2 give 7 / 2 = 3, and not-yet-due days −10 and −5 give −15 / 2 = −7. A
            // zero count yields 0 instead of dividing.
            pContasReceberResumido = new ContasReceberResumido()
            {
                // Quando a contagem for 0 nao ha divisao para calcular a media, por isso o if ternario.
                MediaDiasAtraso = (qtdPagamentosVencidos == 0 ? qtdPagamentosVencidos : (somaDiasAtraso / qtdPagamentosVencidos)),
                MediaDiasVencido = (qtdPagamentosVencidosTotal == 0 ? qtdPagamentosVencidosTotal : (somaDiasAtrasoTotal / qtdPagamentosVencidosTotal)),
                MediaDiasVencer = (qtdPagamentosVencerTotal == 0 ? qtdPagamentosVencerTotal : (somaDiasVencer / qtdPagamentosVencerTotal)),
                TotalPago = totalPago,
                TotalVencido = totalVencido,
                TotalVencer = totalVencer,
            };
        }

        /// <summary>
        /// Builds one row per client title. The inner query joins non-reversed BN/BL payments and
        /// collapses them with DISTINCT and per-title windows over empresa, revenda, title,
        /// duplicata and type. The result is each title's last payment date, amount paid and day
        /// count. The outer query splits the open amount into overdue or not yet due and adds
        /// client-wide counts.
        /// </summary>
        private string MontaSqlContasReceber()
        {
            string sql = @"SELECT  TL.PER_INI inicio,
                           TL.PER_FIM fim,
                           '' codigoTitulo,
                           TL.TITULO numeroTitulo,
                           TL.DTA_EMISSAO dataEmissao,
                           TL.DTA_VENCIMENTO dataVencimento,
                           TL.DTA_PAGAMENTO dataPagamento,
                           TL.VAL_TITULO valor,
                           0 saldo,
                           VAL_PAGAMENTO totalPago,
                           CASE                                                                  
                             WHEN CALC_DIAS > 0 THEN                                             
                               VAL_TITULO - VAL_PAGAMENTO                                        
                             ELSE                                                                
                               0                                                                 
                           END totalVencido,
                           CASE                                                                  
                             WHEN CALC_DIAS <= 0 THEN                                            
                               VAL_TITULO - VAL_PAGAMENTO                                        
                             ELSE                                                                
                               0                                                                 
                           END totalVencer,						   
                           CASE                                                                  
                             WHEN CALC_DIAS > 0 THEN                                             
                               CALC_DIAS                                                         
                             ELSE                                                                
                               0                                                                 
                           END diasAtraso,                                                       
                           SUM(CASE                                                              
                                 WHEN CALC_DIAS > 0 THEN                                         
                                   1                                                             
                                 ELSE                                                            
                                   0                                                             
                               END)OVER() qtdPgVencidos,                                       
                           SUM(CASE                                                              
                                 WHEN CALC_DIAS < 0 THEN                                         
                                   1                                                             
                                 ELSE                                                            
                                   0                                                             
                               END)OVER() qtdPgVencer,
                           CALC_DIAS calcDias						   
                     FROM   (                                                                     
                             SELECT  DISTINCT FTL.EMPRESA,                                       
                                     FTL.REVENDA,                                                
                                     FTL.TITULO,                                                 
                                     FTL.DUPLICATA,                                              
                                     FTL.TIPO,                                                   
                                     FTL.DTA_EMISSAO,                                            
                                     FTL.DTA_VENCIMENTO,                                         
                                     FTL.VAL_TITULO,                                             
                                     FTL.STATUS,                                                 
                                     MAX(FTP.DTA_PAGAMENTO)                                      
                                         OVER                                                    
                                        (PARTITION BY  FTL.EMPRESA, FTL.REVENDA,                 
                                                       FTL.TITULO, FTL.DUPLICATA,                
                                                       FTL.TIPO) DTA_PAGAMENTO,                  
                                     SUM(CASE                                                    
                                           WHEN  FTL.TIPO = 'CX' THEN                          
                                             FTL.VAL_TITULO                                      
                                         ELSE                                                    
                                             COALESCE(FTP.VAL_PAGAMENTO, 0)                      
                                         END)                                                    
                                         OVER                                                    
                                        (PARTITION BY  FTL.EMPRESA, FTL.REVENDA,                 
                                                       FTL.TITULO, FTL.DUPLICATA,                
                                                       FTL.TIPO) VAL_PAGAMENTO,                  
                                     MAX(CASE                                                    
                                           WHEN  FTL.TIPO = 'CX' THEN                          
                                             0                                                   
                                           WHEN  (FTP.DTA_PAGAMENTO IS NOT NULL)                 
                                           AND   (STATUS IN ('EM', 'PT'))THEN                
                                             CASE                                                
                                               WHEN FTP.DTA_PAGAMENTO < FTL.DTA_VENCIMENTO THEN  
                                                 0                                               
                                               ELSE";

            // CALC_DIAS for a title paid with status EM or PT is 0 when paid before the due date.
            // Otherwise it is the payment date minus the due date in whole days; for example, due
            // on the 10th and paid on the 13th gives 3. Type 'CX' is always 0.
            if (DbContext.IsOracle())
            {
                sql += @"                       TRUNC(FTP.DTA_PAGAMENTO) - TRUNC(DTA_VENCIMENTO) ";
            }
            else // IsSqlServer()
            {
                sql += @"                       DATEDIFF(DAY, CAST(FTL.DTA_VENCIMENTO AS DATE), CAST(FTP.DTA_PAGAMENTO AS DATE)) ";
            }

            sql += @"                        END 
                                           ELSE";

            // Open titles count from today: a positive value means days overdue, a negative value
            // means days until the due date. Both dialects drop the time of day before
            // subtracting.
            if (DbContext.IsOracle())
            {
                sql += @"                      TRUNC(CURRENT_DATE) - TRUNC(DTA_VENCIMENTO)";
            }
            else // IsSqlServer()
            {
                sql += @"                      DATEDIFF(DAY, CAST(FTL.DTA_VENCIMENTO AS DATE), CAST(GETDATE() AS DATE)) ";
            }

            sql += @"               END)
            		                OVER
                                    (PARTITION BY  FTL.EMPRESA, FTL.REVENDA,
                                                   FTL.TITULO, FTL.DUPLICATA,
                                                   FTL.TIPO) CALC_DIAS,
                                  MIN(FTL.DTA_EMISSAO)OVER() PER_INI,
                                  MAX(FTL.DTA_EMISSAO)OVER() PER_FIM
                             FROM    FIN_TITULO FTL
                             LEFT    JOIN FIN_TITULO_PAGAMENTO FTP
                             ON      (FTP.EMPRESA = FTL.EMPRESA
                             AND     FTP.REVENDA = FTL.REVENDA
                             AND     FTP.TITULO = FTL.TITULO
                             AND     FTP.DUPLICATA = FTL.DUPLICATA
                             AND     FTP.CLIENTE = FTL.CLIENTE
                             AND     FTP.TIPO = FTL.TIPO
                             AND     FTP.TIPO_TRANSACAO IN ('BN','BL')
                             AND     FTP.LCTO_ESTORNO IS NULL)
                             WHERE   FTL.CLIENTE = :Cliente
                             AND     FTL.STATUS <> 'CA'
                             AND     FTL.TIPO IN ('CR','CH','CT','CX') 
            AND FTL.EMPRESA = :Empresa ) TL 
            ORDER  BY DTA_EMISSAO ";

            return sql;
        }

        /// <summary>
        /// Records the monitor through the shared log service. RETORNO writes a request entry with
        /// status, address, body and reply, always labelled as POST; any other tipo writes an
        /// exception entry carrying a fixed generic exception. The environment text is appended to
        /// the description in both cases.
        /// </summary>
        private void GravarMonitorLogs(string tipo, FinDepsMonitorLogsModel monitor)
        {
            if (tipo == EnumTipoResultadoRequisicaoHttp.RETORNO)
            {
                var sisLogModel = new SisLogModel()
                {
                    Empresa = monitor.Empresa,
                    Revenda = monitor.Revenda,
                    Processo = monitor.Processo,
                    Operacao = monitor.Operacao,
                    Descricao = monitor.Descricao + monitor.Ambiente
                };

                // The task is discarded, so the caller does not wait for the write and this method
                // does not observe its errors.
                _ = SisLogSingleton.GravarLogRequisicaoAsync(sisLogModel, Method.POST,
                    monitor.Headers, monitor.StatusCode, monitor.EndPointApi, monitor.JsonBody, monitor.Content);
            }
            else
            {
                var sisLogModelExcecao = new SisLogBaseModel()
                {
                    Empresa = monitor.Empresa,
                    Revenda = monitor.Revenda,
                    Processo = monitor.Processo,
                    Operacao = monitor.Operacao,
                    Descricao = monitor.Descricao + monitor.Ambiente
                };

                // The real error text is in Descricao; the exception object passed here carries
                // only the fixed message.
                _ = SisLogSingleton.GravarLogExcecaoAsync(sisLogModelExcecao , new Exception("Erro durante a integracao com a Deps"));
            }

        }

        // Extrair a informação do token
        private static async Task<HttpResponseMessage> GetTokenDeps(string urlDeps, FinAuthDeps tokenInfo, char gravarLog)
        {
            // Posts the credentials to the given URL with a new client and returns the response. A
            // transport exception is caught and logged, and the pre-built response created below
            // is returned in its place, so the caller always gets an object.
            HttpClient httpClient = new HttpClient();
            HttpResponseMessage response = new HttpResponseMessage();
            Log("Entrou na função para obter o token", AUTENTICAR_LOG + DateTime.Now.ToString(FORMATO_DATA) + @".txt", gravarLog);
            var content = ToRequest(tokenInfo);
            Log("Token info URL:   " + urlDeps 
                + "\nToken info email: " + tokenInfo.Email.ToString(), AUTENTICAR_LOG + DateTime.Now.ToString(FORMATO_DATA) + @".txt", gravarLog);
            try
            {
                response = await httpClient.PostAsync(urlDeps, content); // dar o post para gerar o token
            }
            catch (Exception err)
            {
                Log("ERRO na requisição de Obter token: " + err.Message + "\n\nErro completo: " + err.StackTrace
                + "\nConfira os seguintes dados da requisição abaixo : \r\nToken info URL:   " + urlDeps
                + "\r\nToken info email: " + tokenInfo.Email
                + "\r\nToken status do retorno: " + ((int)response.StatusCode).ToString()
                + "\r\nToken conteudo do retorno: " + response.Content.ReadAsStringAsync().Result
                + "\r\nToken RequestMessage: " + response.RequestMessage?.ToString()
                + "\r\n", AUTENTICAR_LOG + DateTime.Now.ToString(FORMATO_DATA) + @".txt", gravarLog);
            }

            Log("Saindo da função token", AUTENTICAR_LOG + DateTime.Now.ToString(FORMATO_DATA) + @".txt", gravarLog);

            return response;
        }

        /// <summary>
        /// Serializes with Newtonsoft.Json into a UTF-8 "application/json" body; every request
        /// payload in this class goes through here.
        /// </summary>
        private static StringContent ToRequest(object obj)
        {
            return new StringContent(JsonConvert.SerializeObject(obj), Encoding.UTF8, "application/json");
        }

        /// <summary>
        /// Writes only when gravarLog is 'S'. The file sits in the system temp folder under the
        /// given name and is created if missing, then opened, appended to and closed on each call.
        /// </summary>
        private static void Log(string mensagem, string nomeArquivo, char gravarLog)
        {
            if (gravarLog == 'S')
            {
                string minhaPastaLog = Path.Combine(Path.GetTempPath(), nomeArquivo);

                if (!File.Exists(minhaPastaLog))
                {
                    File.Create(minhaPastaLog).Close();
                }

                using (StreamWriter w = File.AppendText(minhaPastaLog))
                {
                    AppendLog(mensagem, w);
                }
            }
        }

        /// <summary>
        /// Each entry is a fixed process heading, the current long time and date, the message (or
        /// an empty line for null), and a dashed separator line.
        /// </summary>
        private static void AppendLog(string logMessage, TextWriter txtWriter)
        {
            txtWriter.Write("\r\nLog Entrada [" + "Processo de Integrar com a API Deps"
                + "]: ");
            txtWriter.WriteLine(DateTime.Now.ToLongTimeString() + " " + DateTime.Now.ToLongDateString());
            txtWriter.WriteLine(logMessage ?? "");
            txtWriter.WriteLine("------------------------------------");
        }

        #endregion Metodos Locais



    }
}
