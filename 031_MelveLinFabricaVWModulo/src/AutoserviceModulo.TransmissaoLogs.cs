/*
 * Sends Autoservice VW transmissions, records each outcome in the web log and in the
 * SIS_LOG_DETALHADO table, and requests an OAuth client-credentials access token.
 * TransmitirNotaFiscal posts a JSON payload, registers a factory process entry, writes a web log
 * row through GravarLog and turns the reply, or any parse failure, into a ContentCkResponse that
 * carries the log id. LogsAutoService reads that response, derives a return code, a message and an
 * S/E status, and hands the model to RegistrarLogDetalhado. RegistrarLogDetalhado updates the
 * matching detailed row or inserts a new one under the next sequence. AlterarDataUltimoEnvio
 * stamps the per-interface last-send date in VWB_PARAMETRO.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Diagnostics;
using System.Linq;
using System.Text;
using MelveLin.DTO.Models.Fabrica.VW;
using MelveLin.DTO.Models.Geral.Fabrica;
using MelveLin.DTO.Models.SisLog;
using MelveLin.Geral.Modulos.Fabricas;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Request;
using MelveLin.SisLog.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using RestSharp;
using Newtonsoft.Json;
using MelveLin.ExceptionManager;

namespace MelveLin.Fabrica.VW.Modulo
{
    public partial class AutoserviceModulo : BaseModulo
    {
        #region Metodos No Public
        /// <summary>
        /// Writes one web log entry for a finished request and returns its id, or 0 when the log
        /// call yields nothing, so callers never see null despite the nullable return type.
        /// </summary>
        private long? GravarLog(SisLogBaseModel sisLogBase, string endpoint, string requestBody, IRestResponse response)
        {
            var headers = GetHeaders();

            // The logged URL is the configured base URL plus the endpoint plus a trailing slash.
            // The method is always recorded as POST with severity Informacao, and the HTTP status
            // and response body are stored whatever the outcome.
            return SisLogSingleton.GravarLogRequisicao(sisLogBase, Method.POST, (int)response.StatusCode, _parametrosAutoService.AutoServiceUrl + endpoint + "/", requestBody, response.Content, EnumListaSeveridades.Informacao)?.Id ?? 0;

        }

        /// <summary>
        /// Sends one payload and always returns a ContentCkResponse, even when the reply cannot be
        /// parsed, so callers such as LogsAutoService can treat every outcome the same way. The
        /// returned SequenciaSisLog links the result to the web log row written here.
        /// </summary>
        private ContentCkResponse TransmitirNotaFiscal(DadosFabricaModel dadosEmpresa, string endpoint, string dadosJson, string campoChave, EnumListaOperacoesIntegracaoAutoserviceVw operacao)
        {
            // Captured before the send, so the process record carries the moment the request
            // started rather than when the reply arrived.
            var dtEnvio = DateTime.Now;
            DadosTransmissaoVw transmissao = new DadosTransmissaoVw { Endpoint = endpoint, ArquivoJson = dadosJson, Empresa = dadosEmpresa.Empresa, Revenda = dadosEmpresa.Revenda };

            // The process registration, message and log below all depend on this response; its
            // IsSuccessful, StatusCode and Content are read later.
            var response = EnviarTeltaRa(transmissao);

            // The factory process record is written before the reply is parsed, so it exists even
            // when parsing fails below.
            var registroProcesso = _gerFabricasModulo.ParseToProcessofabricaModel(dadosEmpresa, dtEnvio, (int)operacao, response.IsSuccessful, _marca);
            _gerFabricasModulo.RegistrarProcessoFabrica(registroProcesso);

            // Stays empty for any operation not named in the switch, such as Erro, and the web log
            // is then written with an empty message.
            string mensagem = string.Empty;

            switch (operacao)
            {
                case EnumListaOperacoesIntegracaoAutoserviceVw.CK7:
                    // Joining a one-element array yields campoChave unchanged, so for key 123 the
                    // message is "Nota Fiscal/O.S. Nro: 123".
                    mensagem = "Nota Fiscal/O.S. Nro: " + string.Join(",", new[] { campoChave });
                    break;
                case EnumListaOperacoesIntegracaoAutoserviceVw.CK3:
                    mensagem = "Nota Fiscal Nro: " + string.Join(",", new[] { campoChave });
                    break;
                case EnumListaOperacoesIntegracaoAutoserviceVw.CK4:
                    mensagem = "Nota Fiscal/O.S. Nro: " + string.Join(",", new[] { campoChave });
                    break;
                case EnumListaOperacoesIntegracaoAutoserviceVw.CK5:
                    mensagem = "Resumo DN " + string.Join(",", new[] { campoChave });
                    break;
                case EnumListaOperacoesIntegracaoAutoserviceVw.CK6:
                    mensagem = "O.S. Nro: " + string.Join(",", new[] { campoChave });
                    break;
                case EnumListaOperacoesIntegracaoAutoserviceVw.NFe:
                    mensagem = "Nota Fiscal Nro: " + string.Join(",", new[] { campoChave });
                    break;
            }

            var sisLogBase = _gerFabricasModulo.ParseToSisLogBaseModel(dadosEmpresa.Empresa, dadosEmpresa.Revenda, EnumListaProcessos.IntegracaoAutoserviceVW, (int)operacao, mensagem);
            // The log is written from the raw response before parsing, so a malformed body is
            // still stored in full.
            var sisLogId = GravarLog(sisLogBase, endpoint, dadosJson, response);
            ContentCkResponse result;

            try
            {
                result = JsonConvert.DeserializeObject<ContentCkResponse>(response.Content);
                // A body that deserializes to null, such as an empty string, is turned into an
                // exception so that the general catch below builds the error result with code 999
                // and the message "Resposta sem conteúdo".
                if (result == null)
                {
                    throw new JsonSerializationException("Resposta sem conteúdo");
                }
            }
            catch (TimeoutException)
            {
                // On timeout a synthetic result with one processed record and one error is built.
                // That keeps LogsAutoService out of its "no data" branch, so it reports code 998
                // with the message "(998) - Time Out".
                result = new ContentCkResponse() { RegistrosProcessados = 1, RegistrosComErros = 1, ListaRegistrosErro = new List<DadosErroRegistro>() };
                var listaErrors = new DetalheErro() { CodigoErro = "998", Mensagem = "Time Out" };
                var erro = new DadosErroRegistro();
                // The DadosErroRegistro constructor must create DetalhesErro, otherwise this Add
                // would fail inside the catch.
                erro.DetalhesErro.Add(listaErrors);
                result.ListaRegistrosErro.Add(erro);

            }
            catch (Exception ex)
            {
                // Any other failure, including invalid JSON and the null-content case above,
                // becomes error code 999 with the exception message as the text.
                result = new ContentCkResponse() { RegistrosProcessados = 1, RegistrosComErros = 1, ListaRegistrosErro = new List<DadosErroRegistro>() };
                var listaErrors = new DetalheErro() { CodigoErro = "999", Mensagem = ex.Message };
                var erro = new DadosErroRegistro();
                erro.DetalhesErro.Add(listaErrors);
                result.ListaRegistrosErro.Add(erro);
            }

            // Set on every path, including the synthetic error results, so the detailed log can
            // always point back to the web log row.
            result.SequenciaSisLog = sisLogId;
            return result;
        }


        /// <summary>
        /// Método para obter a próxima sequência do log detalhado.
        /// </summary>
        private long GetMaxSequencia(int empresa, int revenda, DbTransaction transaction = null)
        {
            // The empresa and revenda arguments are used only for the error log; the query takes
            // the maximum across the whole table.
            try
            {
                string sqlComando = "SELECT coalesce(MAX(SLD.SEQUENCIA),1) " +
                                      "FROM SIS_LOG_DETALHADO SLD";

                // The next number is the maximum plus one. On an empty table coalesce returns 1,
                // so the first sequence handed out is 2; with a maximum of 57 the result is 58.
                return DbContext.ExecuteScalar<long>(sqlComando, transaction: transaction) + 1;
            }
            catch (Exception e)
            {
                // The failure is logged first and then rethrown as BeltaroException, so callers
                // such as InserirLogDetalhado see the error.
                _gerFabricasModulo.GravarLogErro(_gerFabricasModulo.ParseToSisLogBaseModel(empresa, revenda, EnumListaProcessos.IntegracaoAutoserviceVW, (int)EnumListaOperacoesIntegracaoAutoserviceVw.Erro, "GetMaxSequencia - " + e.Message), e);
                throw new BeltaroException(e, "Erro GetMaxSequencia, Erro=" + e.Message + ".", e.Message, new StackTrace(true));
            }

        }

        /// <summary>
        /// Método para registrar o log detalhado.
        /// </summary>
        private void RegistrarLogDetalhado(LogDetalhadoModel logDetalhado)
        {
            // Acts as an upsert: a row that matches the same key fields is updated in place, and
            // only an unmatched model creates a new row.
            var logsDetalhados = ObterListaLogsDetalhados(logDetalhado);
            if (logsDetalhados.Count > 0)
            {
                // Copying the stored sequence is required because AtualizarLogDetalhado locates
                // the row by Sequencia. Copying the stored count makes its increment build on the
                // saved total rather than on the model's value.
                logDetalhado.Sequencia = logsDetalhados[0].Sequencia;
                logDetalhado.NroTransmissoes = logsDetalhados[0].NroTransmissoes;
                AtualizarLogDetalhado(logDetalhado);
            }
            else
            {
                InserirLogDetalhado(logDetalhado);
            }
        }

        /// <summary>
        /// Returns the detailed log rows for the model's empresa, revenda and interface, narrowed
        /// by each optional key that is set. An unset nullable or an empty string adds no filter,
        /// so fewer keys match more rows.
        /// </summary>
        private List<LogDetalhadoModel> ObterListaLogsDetalhados(LogDetalhadoModel logDetalhado)
        {
            try
            {
                string comando = "SELECT SLD.SEQUENCIA		    AS Sequencia, \n" +
                                  "       SLD.INTERFACE		    AS Interface, \n" +
                                  "       SLD.EMPRESA		    AS Empresa, \n" +
                                  "       SLD.REVENDA		    AS Revenda, \n" +
                                  "       SLD.CONTATO		    AS Contato, \n" +
                                  "       SLD.NRO_OS		    AS NroOs, \n" +
                                  "       SLD.NUMERO_NOTA_FISCAL		AS NroNf, \n" +
                                  "       SLD.SERIE_NOTA_FISCAL		AS SerieNf, \n" +
                                  "       SLD.TIPO_TRANSACAO		AS TipoTransacao, \n" +
                                  "       SLD.CONTADOR		    AS Contador, \n" +
                                  "       SLD.DTA_TRANSMISSAO		AS DtaTransmissao, \n" +
                                  "       SLD.USUARIO_NOTIFICACAO		AS UsuarioNotificacao, \n" +
                                  "       SLD.SITUACAO		    AS Situacao, \n" +
                                  "       SLD.CODIGO_RETORNO		AS CodRetorno, \n" +
                                  "       SLD.MENSAGEM_RETORNO		AS MsgRetorno,\n" +
                                  "       SLD.SEQUENCIA_LOG_WEB      AS SequenciaSisLog, \n" +
                                  "       coalesce(SLD.NRO_TRANSMISSOES,0) AS NroTransmissoes \n" +
                                  "FROM SIS_LOG_DETALHADO SLD\n" +
                                  "WHERE SLD.EMPRESA = :Empresa AND SLD.REVENDA = :Revenda AND SLD.INTERFACE = :Interface ";
                // Each filter is appended only when its value is present, so a model with just
                // NroNf 500 and SerieNf "1" matches on those two columns besides the three fixed
                // ones.
                if (logDetalhado.Contador.HasValue)
                {
                    comando += " AND SLD.CONTADOR = :Contador ";
                }

                if (logDetalhado.Contato.HasValue)
                {
                    comando += " AND SLD.CONTATO = :Contato ";
                }

                if (logDetalhado.NroOs.HasValue)
                {
                    comando += " AND SLD.NRO_OS = :NroOs ";
                }

                if (logDetalhado.NroNf.HasValue)
                {
                    comando += " AND SLD.NUMERO_NOTA_FISCAL = :NroNf ";
                }

                if (!string.IsNullOrEmpty(logDetalhado.SerieNf))
                {
                    comando += " AND SLD.SERIE_NOTA_FISCAL = :SerieNf ";
                }

                if (!string.IsNullOrEmpty(logDetalhado.TipoTransacao))
                {
                    comando += " AND SLD.TIPO_TRANSACAO = :TipoTransacao ";
                }

                // For the CK5 monthly summary, only rows transmitted in the current calendar month
                // match, so each month gets its own row instead of reusing an earlier one.
                if (logDetalhado.Interface == "CK5")
                {
                    if (DbContext.IsSqlServer())
                    {
                        // On SQL Server the month is compared as month name plus year, built from
                        // DATENAME for both the stored date and GetDate().
                        comando += " AND (DATENAME(month,SLD.DTA_TRANSMISSAO) + ' de ' + DATENAME(year,SLD.DTA_TRANSMISSAO)) = (DATENAME(month, GetDate())   + ' de ' +  DATENAME(year, GetDate())) ";
                    }
                    else
                    {
                        // Other databases compare the stored date and SYSDATE as 'YYYY-MM' text,
                        // so 2024-03-31 and 2024-03-01 match while 2024-02-29 does not.
                        comando += " AND TO_CHAR(SLD.DTA_TRANSMISSAO, 'YYYY-MM') = TO_CHAR(SYSDATE , 'YYYY-MM') ";
                    }
                }
                // Every parameter is passed on each call, including those whose filter was not
                // added to the text.
                return DbContext.ObterLista<LogDetalhadoModel>(comando, new
                {
                    logDetalhado.Empresa
                    ,
                    logDetalhado.Revenda
                    ,
                    logDetalhado.Interface
                    ,
                    logDetalhado.Contador
                    ,
                    logDetalhado.Contato
                    ,
                    logDetalhado.NroOs
                    ,
                    logDetalhado.NroNf
                    ,
                    logDetalhado.SerieNf
                    ,
                    logDetalhado.TipoTransacao
                });
            }
            catch (Exception e)
            {
                // Errors are logged with the model's empresa and revenda and then rethrown, so
                // RegistrarLogDetalhado never falls through to an insert after a failed lookup.
                _gerFabricasModulo.GravarLogErro(_gerFabricasModulo.ParseToSisLogBaseModel(Convert.ToInt32(logDetalhado.Empresa), Convert.ToInt32(logDetalhado.Revenda), EnumListaProcessos.IntegracaoAutoserviceVW, (int)EnumListaOperacoesIntegracaoAutoserviceVw.Erro, "ObterListaLogsDetalhados - " + e.Message), e);
                throw new BeltaroException(e, "Erro ao ObterListaLogsDetalhados, Erro=" + e.Message + ".", e.Message, new StackTrace(true));
            }
        }

        /// <summary>
        /// Metodo para inserir o log detalhado
        /// </summary>
        private void InserirLogDetalhado(LogDetalhadoModel logDetalhado)
        {
            // The sequence lookup and the insert run on the same transaction.
            var transaction = DbContext.BeginTrasaction();
            string sqlComando = "INSERT INTO SIS_LOG_DETALHADO (SEQUENCIA,INTERFACE,EMPRESA,REVENDA,CONTATO,NRO_OS,NUMERO_NOTA_FISCAL," +
                                "SERIE_NOTA_FISCAL,TIPO_TRANSACAO,CONTADOR,DTA_TRANSMISSAO,USUARIO_NOTIFICACAO,SITUACAO,CODIGO_RETORNO,MENSAGEM_RETORNO,SEQUENCIA_LOG_WEB,NRO_TRANSMISSOES,SITUACAO_OS)\n" +
                                "VALUES(:NroSequencia,:Ck, :Empresa, :Revenda, :Contato, :NroOs, :NroNf, :SerieNf, :TipoTransacao,:Contador,:DtTransmissao,:UsrNotificacao,:CodSituacao,:CodRetorno,:MsgRetorno,:SequenciaSisLog,:NroTransmissoes,:SituacaoOs)";

            try
            {
                // The sequence is read inside the transaction right before the insert, so it takes
                // the current table maximum plus one.
                long sequencia = GetMaxSequencia(logDetalhado.Empresa, logDetalhado.Revenda, transaction);

                // The interface is stored under the :Ck parameter name. The transmission date is
                // always the current time, ignoring the model's DtaTransmissao.
                DbContext.ExecuteCommand(sqlComando,
                    new
                    {
                        NroSequencia = sequencia,
                        Ck = logDetalhado.Interface,
                        logDetalhado.Empresa,
                        logDetalhado.Revenda,
                        logDetalhado.Contato,
                        logDetalhado.NroOs,
                        logDetalhado.NroNf,
                        logDetalhado.SerieNf,
                        logDetalhado.TipoTransacao,
                        logDetalhado.Contador,
                        DtTransmissao = DateTime.Now,
                        UsrNotificacao = logDetalhado.UsuarioNotificacao,
                        CodSituacao = logDetalhado.Situacao,
                        CodRetorno = logDetalhado.CodRetorno,
                        MsgRetorno = logDetalhado.MsgRetorno.Truncate(400),
                        logDetalhado.SequenciaSisLog,
                        logDetalhado.SituacaoOs,
                        NroTransmissoes = logDetalhado.NroTransmissoes + 1
                    },
                    transaction);
            }
            catch (Exception e)
            {
                // The failure is rolled back and logged under the configured empresa and revenda
                // rather than the model's, then rethrown with the model's keys in the message.
                DbContext.RollbackTransaction();
                _gerFabricasModulo.GravarLogErro(_gerFabricasModulo.ParseToSisLogBaseModel(Convert.ToInt32(_parametrosAutoService.Empresa), Convert.ToInt32(_parametrosAutoService.Revenda), EnumListaProcessos.IntegracaoAutoserviceVW, (int)EnumListaOperacoesIntegracaoAutoserviceVw.Erro, "InserirLogDetalhado - " + e.Message), e);
                throw new BeltaroException(e, $"Erro ao Armazenar o Log Detalhado AutoService VW: Empresa = {logDetalhado.Empresa}, Revenda={logDetalhado.Revenda}, Interface={logDetalhado.Interface}.", e.Message,
                                        new StackTrace(true));
            }
            finally
            {
                DbContext.CommitTransaction();
            }
        }

        /// <summary>
        /// Método para atualizar o log detalhado
        /// </summary>
        private void AtualizarLogDetalhado(LogDetalhadoModel logDetalhado)
        {
            // The row is found by empresa, revenda, interface and the sequence copied in
            // RegistrarLogDetalhado, and only status, return, link, date, count and O.S. fields
            // are rewritten.
            string sqlComando = "UPDATE SIS_LOG_DETALHADO\n" +
                                "                            SET SITUACAO = :Situacao, \n" +
                                "                                CODIGO_RETORNO = :CodRetorno, \n" +
                                "                                MENSAGEM_RETORNO = :MsgRetorno, \n" +
                                "                                SEQUENCIA_LOG_WEB = :SequenciaSisLog, \n" +
                                "                                DTA_ULTIMA_ALTERACAO_OS = :DtaUltimaAlteracaoOS,  \n" +
                                "                                DTA_TRANSMISSAO = :DtaTransmissao, \n" +
                                "                                NRO_TRANSMISSOES = :NroTransmissoes,\n" +
                                "                                SITUACAO_OS = :SituacaoOs\n" +
                                "                            WHERE EMPRESA = :Empresa \n" +
                                "                                AND REVENDA = :Revenda \n" +
                                "                                AND INTERFACE = :Interface      \n" +
                                "                                AND SEQUENCIA = :Sequencia";

            // Status "N" leaves the transmission count unchanged. Coming from LogsAutoService the
            // status is always "S" or "E", so a stored count of 2 becomes 3.
            if (logDetalhado.Situacao != "N")
            {
                logDetalhado.NroTransmissoes = logDetalhado.NroTransmissoes + 1;
            }

            // The model's date is overwritten with the current time before binding, so the stored
            // DTA_TRANSMISSAO always reflects this update.
            logDetalhado.DtaTransmissao = DateTime.Now;

            var transaction = DbContext.BeginTrasaction();
            try
            {
                DbContext.ExecuteCommand(sqlComando,
                    new
                    {
                        logDetalhado.Situacao,
                        logDetalhado.CodRetorno,
                        MsgRetorno = logDetalhado.MsgRetorno.Truncate(400),
                        logDetalhado.SequenciaSisLog,
                        logDetalhado.DtaTransmissao,
                        logDetalhado.NroTransmissoes,
                        logDetalhado.DtaUltimaAlteracaoOs,
                        logDetalhado.SituacaoOs,
                        logDetalhado.Empresa,
                        logDetalhado.Revenda,
                        logDetalhado.Interface,
                        logDetalhado.Sequencia
                    },
            transaction);
            }
            catch (Exception e)
            {
                // As in InserirLogDetalhado, the error is logged under the configured empresa and
                // revenda and then rethrown.
                DbContext.RollbackTransaction();
                _gerFabricasModulo.GravarLogErro(_gerFabricasModulo.ParseToSisLogBaseModel(Convert.ToInt32(_parametrosAutoService.Empresa), Convert.ToInt32(_parametrosAutoService.Revenda), EnumListaProcessos.IntegracaoAutoserviceVW, (int)EnumListaOperacoesIntegracaoAutoserviceVw.Erro, "AtualizarLogDetalhado - " + e.Message), e);
                throw new BeltaroException(e, $"Erro ao Armazenar o Log Detalhado AutoService VW: Empresa = {logDetalhado.Empresa}, Revenda={logDetalhado.Revenda}, Interface={logDetalhado.Interface}.", e.Message,
                                        new StackTrace(true));
            }
            finally
            {
                DbContext.CommitTransaction();
            }
        }

        /// <summary>
        /// Records in VWB_PARAMETRO the time of the last send for one interface. For every case
        /// except RESUMO_MENSAL it also resets that interface's retransmit flag to 'N'.
        /// </summary>
        private void AlterarDataUltimoEnvio(AutoserviceOperacoes operacao)
        {
            try
            {
                var dtAlteracao = DateTime.Now;

                string sqlComando = "UPDATE VWB_PARAMETRO ";

                // Each operation maps to its own column pair: SERVICO to XML, VENDAS to CK3, PECAS
                // to CK4, RESUMO_MENSAL to CK5 (date only), ORDENS_SERVICO to CK6 and VEICULOS to
                // CK7.
                switch (operacao)
                {
                    case AutoserviceOperacoes.SERVICO:
                        sqlComando += "SET API_AUTOSERVICE_ULT_ENVIO_XML = :DtAlteracao, API_AUTOSERVICE_RETRANS_XML = 'N' ";
                        break;
                    case AutoserviceOperacoes.VENDAS:
                        sqlComando += "SET API_AUTOSERVICE_ULT_ENVIO_CK3 = :DtAlteracao, API_AUTOSERVICE_RETRANS_CK3 = 'N' ";
                        break;
                    case AutoserviceOperacoes.PECAS:
                        sqlComando += "SET API_AUTOSERVICE_ULT_ENVIO_CK4 = :DtAlteracao, API_AUTOSERVICE_RETRANS_CK4 = 'N' ";
                        break;
                    case AutoserviceOperacoes.RESUMO_MENSAL:
                        sqlComando += "SET API_AUTOSERVICE_ULT_ENVIO_CK5 = :DtAlteracao ";
                        break;
                    case AutoserviceOperacoes.ORDENS_SERVICO:
                        sqlComando += "SET API_AUTOSERVICE_ULT_ENVIO_CK6 = :DtAlteracao, API_AUTOSERVICE_RETRANS_CK6 = 'N' ";
                        break;
                    case AutoserviceOperacoes.VEICULOS:
                        sqlComando += "SET API_AUTOSERVICE_ULT_ENVIO_CK7 = :DtAlteracao, API_AUTOSERVICE_RETRANS_CK7 = 'N' ";
                        break;
                }

                // Only the configured empresa and revenda row is updated, whatever data was sent.
                sqlComando += " WHERE EMPRESA = :CodEmpresa AND REVENDA = :CodRevenda";

                DbContext.Execute(
                    sqlComando,
                    new
                    {
                        CodEmpresa = _parametrosAutoService.Empresa,
                        CodRevenda = _parametrosAutoService.Revenda,
                        DtAlteracao = dtAlteracao
                    });
            }
            catch (Exception e)
            {
                // Unlike the detailed log methods, a failure here is only logged and not rethrown,
                // so the caller carries on after a failed update.
                _gerFabricasModulo.GravarLogErro(_gerFabricasModulo.ParseToSisLogBaseModel(Convert.ToInt32(_parametrosAutoService.Empresa), Convert.ToInt32(_parametrosAutoService.Revenda), EnumListaProcessos.IntegracaoAutoserviceVW, (int)EnumListaOperacoesIntegracaoAutoserviceVw.Erro, "AlterarDataUltimoEnvio - " + e.Message), e);
            }
        }

        /// <summary>
        /// Turns a transmission result into the detailed log fields and an S/E status, saves it
        /// through RegistrarLogDetalhado and, on failure, notifies the configured user. isNf
        /// selects invoice or O.S. wording, and isCk5 selects the monthly summary wording with its
        /// reference month.
        /// </summary>
        private void LogsAutoService(LogDetalhadoModel sisLogDetalhado, ContentCkResponse response, bool isNf, bool isCk5)
        {
            var sbErroXml = new StringBuilder();

            string strMotivo;

            var cod = 0;
            string comentario;
            bool processoOk;
            string erro;
            if (!isCk5)
            {
                // Zero processed records with a null error list is read as a reply with no usable
                // data and is given code 999. Replies built in TransmitirNotaFiscal's catches
                // never reach this branch, because they report one processed record and carry a
                // list.
                if (response.RegistrosProcessados == 0 && response.ListaRegistrosErro == null)
                {
                    processoOk = false;
                    cod = 999;

                    strMotivo = isNf ? $"Erro ao transmitir Nota fiscal nro {sisLogDetalhado.NroNf}." : $"Erro ao transmitir O.S.: {sisLogDetalhado.NroOs}.";
                    comentario = $"Autoservice ({sisLogDetalhado.Interface}), empresa {sisLogDetalhado.Empresa} e revenda {sisLogDetalhado.Revenda}, -";
                    comentario += isNf ? $" Erro ao transmitir NF: {sisLogDetalhado.NroNf}" : $" Erro ao transmitir O.S.: {sisLogDetalhado.NroOs}.";


                    erro = isNf ? $"Erro ao transmitir o nota fiscal {sisLogDetalhado.NroNf}  Ocorreu por um erro não cadastrado." : $"Erro ao transmitir O.S.: {sisLogDetalhado.NroOs}. Ocorreu por um erro não cadastrado.";
                }
                else
                {
                    // Success needs at least one processed record and no errors; 0 processed with
                    // an empty error list therefore counts as a failure.
                    processoOk = response.RegistrosProcessados > 0 && response.RegistrosComErros == 0;
                    // The code is the first detail of the first error record, parsed as an
                    // integer. A missing detail yields null and Convert.ToInt32 turns it into 0;
                    // for the timeout result the code is 998.
                    cod = response.RegistrosComErros > 0
                        ? Convert.ToInt32(response.ListaRegistrosErro[0].DetalhesErro?.FirstOrDefault()?.CodigoErro)
                        : 0;

                    comentario = isNf ? $"Autoservice ({sisLogDetalhado.Interface}) - Erro ao transmitir NF: {sisLogDetalhado.NroNf}, empresa {sisLogDetalhado.Empresa} e revenda {sisLogDetalhado.Revenda}," : $"Autoservice ({sisLogDetalhado.Interface}), empresa {sisLogDetalhado.Empresa} e revenda {sisLogDetalhado.Revenda}, - Erro ao transmitir O.S.: {sisLogDetalhado.NroOs}";

                    // Only the first error record's details go into the message; any later records
                    // are not read.
                    if (response.ListaRegistrosErro.Count > 0)
                    {
                        if (response.ListaRegistrosErro[0].DetalhesErro == null)
                        {
                            sbErroXml.AppendLine($"Autoservice ({sisLogDetalhado.Interface}) - ");
                            if (isNf)
                            {
                                sbErroXml.Append($"Erro ao transmitir NF: {sisLogDetalhado.NroNf} - Erro não retornado");
                            }
                            else
                            {
                                sbErroXml.Append($"Erro ao transmitir O.S.: {sisLogDetalhado.NroOs} - Erro não retornado");
                            }
                        }
                        else
                        {
                            // Each detail becomes one line like "(998) - Time Out", and the lines
                            // together form the stored message.
                            foreach (var listaErros in response.ListaRegistrosErro[0].DetalhesErro)
                            {
                                sbErroXml.AppendLine($"({listaErros.CodigoErro}) - {listaErros.Mensagem}");
                            }
                        }
                    }
                    else
                    {
                        // An empty error list means no errors were returned, so the message
                        // reports a successful transmission.
                        if (isNf)
                        {
                            sbErroXml.AppendLine($"Nota fiscal nro {sisLogDetalhado.NroNf} transmitida com sucesso!");
                        }
                        else
                        {
                            sbErroXml.AppendLine($"Ordem de Serviço nro {sisLogDetalhado.NroOs} transmitida com sucesso!");
                        }
                    }

                    strMotivo = sbErroXml.ToString();
                    // For an O.S. the notification body carries only the O.S. number, while the
                    // invoice wording includes empresa, revenda and the collected error lines.
                    erro = isNf ? $"Erro ao transmitir nota fiscal {sisLogDetalhado.NroNf}, empresa {sisLogDetalhado.Empresa} e revenda {sisLogDetalhado.Revenda}, foi: {sbErroXml}" : $"Erro ao transmitir O.S.: {sisLogDetalhado.NroOs}.";
                }
            }
            else
            {
                var dtAtual = DateTime.Now;

                // The reference month is the current one only when DiaCk5 equals the number of
                // days in this month. In a 30-day month with DiaCk5 30 it stays current;
                // otherwise, for example in March with DiaCk5 5, the previous month, "02/yyyy", is
                // used.
                if (_parametrosAutoService.DiaCk5 != DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month))
                {
                    dtAtual = DateTime.Now.AddMonths(-1);
                }

                // Formatted as MM/yyyy, for example "03/2024", for use in messages only; the row
                // lookup filters CK5 by the current month separately.
                var mes = dtAtual.ToString("MM") + "/" + dtAtual.ToString("yyyy");

                if (response.RegistrosProcessados == 0 && response.ListaRegistrosErro == null)
                {
                    processoOk = false;
                    cod = 999;

                    strMotivo = $"Resumo mensal possui erro e não foi transmitido";
                    comentario = $"Autoservice (CK5) - Erro ao transmitir Resumo DN {mes} empresa {sisLogDetalhado.Empresa} e revenda {sisLogDetalhado.Revenda}.";

                    erro = $"O motivo de erro ao transmitir Resumo DN {mes}, empresa {sisLogDetalhado.Empresa} e revenda {sisLogDetalhado.Revenda}, ocorreu por um erro não cadastrado.";
                }
                else
                {
                    processoOk = response.RegistrosProcessados > 0 && response.RegistrosComErros == 0;
                    cod = response.RegistrosComErros > 0
                        ? Convert.ToInt32(response.ListaRegistrosErro[0].DetalhesErro?.FirstOrDefault()?.CodigoErro)
                        : 0;

                    comentario = $"Autoservice (CK5) - Erro ao transmitir Resumo DN {mes}, empresa {sisLogDetalhado.Empresa} e revenda {sisLogDetalhado.Revenda}. ";

                    if (response.ListaRegistrosErro.Count > 0)
                    {
                        // In the CK5 branch a first error record without details is reported as
                        // success, unlike the invoice and O.S. branch, which reports "Erro não
                        // retornado".
                        if (response.ListaRegistrosErro[0].DetalhesErro == null)
                        {
                            sbErroXml.AppendLine($"Resumo DN  {mes}  transmitido com sucesso! ");
                        }
                        else
                        {
                            foreach (var listaErros in response.ListaRegistrosErro[0].DetalhesErro)
                            {
                                sbErroXml.AppendLine($"({listaErros.CodigoErro}) - {listaErros.Mensagem}");
                            }
                        }
                    }
                    else
                    {
                        sbErroXml.AppendLine($"Resumo DN {mes} transmitido com sucesso!");
                    }

                    strMotivo = sbErroXml.ToString();
                    erro = $"O motivo de erro ao transmitir Resumo DN {mes} foi: {sbErroXml}, empresa {sisLogDetalhado.Empresa} e revenda {sisLogDetalhado.Revenda}.";
                }
            }

            // These fields are filled before RegistrarLogDetalhado so that both the insert and the
            // update store the outcome computed above.
            sisLogDetalhado.CodRetorno = cod;
            sisLogDetalhado.MsgRetorno = strMotivo;
            sisLogDetalhado.SequenciaSisLog = response.SequenciaSisLog;
            sisLogDetalhado.DtaTransmissao = DateTime.Now;
            // Only "S" or "E" is set here; AtualizarLogDetalhado therefore always increments the
            // transmission count for these calls.
            sisLogDetalhado.Situacao = processoOk ? "S" : "E";

            RegistrarLogDetalhado(sisLogDetalhado);

            // A failure notifies the user only when one is configured. The subject is cut to 50
            // characters and the body to 3999, so a 120-character comment is sent as its first 50
            // characters.
            if (!processoOk && !string.IsNullOrEmpty(sisLogDetalhado.UsuarioNotificacao))
            {
                _gerFabricasModulo.EnviarCorreioInterno(sisLogDetalhado.UsuarioNotificacao, comentario.Length > 50 ? comentario.Substring(0, 50) : comentario, erro.Length > 3999 ? erro.Substring(0, 3999) : erro);
            }
        }
        #endregion Metodos No Public

        #region Métodos Protected

        /// <summary>
        /// Requests an access token with the client-credentials grant, posting client id, secret
        /// and grant type as form fields to the configured token URL.
        /// </summary>
        protected string GetToken(DadosFabricaModel dados)
        {
            try
            {
                string clientId = _parametrosAutoService.ClientId;
                string clientSecret = _parametrosAutoService.SecretId;
                // The stored secret has "#VIR#" replaced with ";" before being passed to DeCript,
                // so the value sent is the result of that call.
                clientSecret = BeltaroUtilsComponentes.DeCript(clientSecret.Replace("#VIR#", ";"));

                // A null token URL falls back to an empty string instead of throwing here; the
                // request then fails and is handled by the catch below.
                var client = new RestClient(_parametrosAutoService.AutoServiceToken ?? "");
                client.Timeout = -1;

                RestRequest request = new RestRequest(Method.POST);
                request.AddHeader("Content-Type", "application/x-www-form-urlencoded");
                request.AddParameter("client_id", clientId);
                request.AddParameter("client_secret", clientSecret);
                request.AddParameter("grant_type", "client_credentials");

                IRestResponse response = client.Execute(request);
                // Deserializes the body without checking the HTTP status, so an error reply whose
                // JSON has no token field yields a null AccessToken.
                var resApi = JsonConvert.DeserializeObject<AutoserviceToken>(response.Content);

                // Only the access token is returned from the parsed answer. Any failure while
                // requesting or parsing is logged and rethrown as BeltaroException.
                return resApi.AccessToken;
            }
            catch (Exception e)
            {
                _gerFabricasModulo.GravarLogErro(_gerFabricasModulo.ParseToSisLogBaseModel(Convert.ToInt32(_parametrosAutoService.Empresa), Convert.ToInt32(_parametrosAutoService.Revenda), EnumListaProcessos.IntegracaoAutoserviceVW, (int)EnumListaOperacoesIntegracaoAutoserviceVw.Erro, "EnviarTeltaRa - " + e.Message), e);
                throw new BeltaroException(e, $"Erro ao Obter Token: ", e.Message, new StackTrace(true));
            }
        }
        #endregion Métodos Protected
    }
}
