/*
 * Writes, searches, exports and purges the system log. The public writers build the optional
 * detail models (MontaExcecao for an exception, MontaJson for a request), choose a severity from
 * an explicit value, a severity map or the status code, and pass everything to Gravar. Gravar
 * hands the entry to a fresh SisLogGravacaoModulo, which inserts the entry and its detail rows in
 * one transaction under a process-wide lock. ObterLogs and ExportarLogs share one filtered query,
 * and ApagarLogs applies the retention rules in three tiers and then logs its own cleanup. The
 * TelemetryClient is static state that every caller shares.
 */
using MelveLin.DTO.Models.SisLog;
using MelveLin.DTO.Requests.SisLog;
using MelveLin.DTO.Results.SisLog;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using Microsoft.ApplicationInsights;
using Newtonsoft.Json;
using NPOI.HSSF.UserModel;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace MelveLin.SisLog.Modulo
{
    /// <summary>
    /// The system log (SIS_LOG), shared by the whole application. An entry is written with its
    /// optional details: the exception (SIS_LOG_EXCECAO) or the HTTP request and response
    /// (SIS_LOG_JSON), and the DETALHES column says which: N none, X exception, J request, A both.
    /// The *Async methods write in the background and never throw: a log that fails is lost, not
    /// the caller's job. Debug entries are written only for processes with GRAVAR_DEBUG = 'S'.
    /// Also sends custom events to Application Insights (GravaEvento) once Startup has set the
    /// TelemetryClient.
    /// </summary>
    public static class SisLogSingleton
    {
        /// <summary>
        /// Null until SetTelemetryClient runs; GravaEvento checks for that and does nothing while
        /// it is null.
        /// </summary>
        private static TelemetryClient telemetryClient;

        /// <summary>
        /// Result of a synchronous write: Id is the entry's SEQUENCIA (0 when nothing was written)
        /// and Descricao says what happened.
        /// </summary>
        public class SisLogGravacaoResult
        {
            public long Id { get; set; }
            public string Descricao { get; set; }
        }

        #region Application Insights
        /// <summary>
        /// Can be called again to replace the client; passing null turns GravaEvento back into a
        /// no-op.
        /// </summary>
        public static void SetTelemetryClient(TelemetryClient client)
        {
            telemetryClient = client;
        }

        /// <summary>
        /// Sends a custom event with the company and dealership as properties (the telemetry
        /// initializer reads them); does nothing before a TelemetryClient is set.
        /// </summary>
        public static void GravaEvento(int empresa, int revenda, string evento, Dictionary<string, string> propriedades, Dictionary<string, double> metricas = null)
        {
            if (telemetryClient == null || string.IsNullOrWhiteSpace(evento))
                return;

            // The caller's dictionary is copied, so adding Empresa and Revenda never changes it;
            // caller entries with those same keys are overwritten.
            var propriedadesEvento = propriedades != null ? new Dictionary<string, string>(propriedades) : new Dictionary<string, string>();
            propriedadesEvento["Empresa"] = empresa.ToString();
            propriedadesEvento["Revenda"] = revenda.ToString();

            telemetryClient.TrackEvent(evento, propriedadesEvento, metricas);
        }
        #endregion

        #region Gravação
        /// <summary>
        /// Synchronous: database errors reach the caller, because the module rethrows after rolling
        /// back. Id 0 means nothing was written, either because the log was null or because debug
        /// is off for the process.
        /// </summary>
        public static SisLogGravacaoResult GravarLog(SisLogBaseModel log, EnumListaSeveridades severidade = EnumListaSeveridades.Informacao)
        {
            return Gravar(log, severidade, null, null);
        }

        public static Task GravarLogAsync(SisLogBaseModel log, EnumListaSeveridades severidade = EnumListaSeveridades.Informacao)
        {
            // Wrapped in EmSegundoPlano, so the returned task always completes without fault, even
            // when the write fails.
            return EmSegundoPlano(() => Gravar(log, severidade, null, null));
        }

        /// <summary>
        /// Entry with a free detail (text or any object, written as JSON) kept as the request body
        /// of the entry's details.
        /// </summary>
        public static Task GravarLogDetalhesAsync(SisLogBaseModel log, EnumListaSeveridades severidade, object detalhes)
        {
            // The detail is turned into text on the caller's thread, before the background run, so
            // the JSON reflects the object as it was at the call.
            var json = new SisLogJsonModel { RequestBody = ParaTexto(detalhes) };
            return EmSegundoPlano(() => Gravar(log, severidade, null, json));
        }

        public static Task GravarLogExcecaoAsync(SisLogBaseModel log, Exception excecao)
        {
            // Passing no severity map makes the severity Erro.
            return GravarLogExcecaoAsync(log, excecao, null);
        }

        /// <summary>
        /// Severity: the map's entry -1 when given (SisLogApoioModulo.MontaMapeamentoSeveridadeUnica),
        /// otherwise Erro.
        /// </summary>
        public static Task GravarLogExcecaoAsync(SisLogBaseModel log, Exception excecao, Dictionary<int, int> severidades)
        {
            // The severity is read from the map's -1 key. For example, {-1: 2} gives severity 2,
            // and a null map or one without -1 gives Erro.
            var severidade = SeveridadeDoMapa(severidades, -1, EnumListaSeveridades.Erro);
            // MontaExcecao runs inside the lambda, on the background thread. A null exception
            // gives no detail row, so the entry is stored with DETALHES 'N'.
            return EmSegundoPlano(() => Gravar(log, severidade, MontaExcecao(excecao), null));
        }

        /// <summary>
        /// Entry for a call to an outside service; the severity comes from the status code when
        /// none is given (SisLogApoioModulo.LogSeveridadeDefault).
        /// </summary>
        public static SisLogGravacaoResult GravarLogRequisicao(SisLogBaseModel log, Method metodo, int statusCode, string endPoint, string requestBody, string responseBody, EnumListaSeveridades? severidade = null)
        {
            var json = MontaJson(metodo, null, statusCode, endPoint, requestBody, responseBody);
            // An explicit severity wins; otherwise SeveridadePorStatus, given no map, falls back
            // to the default map keyed by status code and then to Informacao. Headers are not
            // taken here, so RequestHeader is stored as null.
            return Gravar(log, severidade ?? SeveridadePorStatus(statusCode, null), null, json);
        }

        public static Task GravarLogRequisicaoAsync(SisLogBaseModel log, Method metodo, object headers, int statusCode, string endPoint, string requestBody = null, object resposta = null, EnumListaSeveridades? severidade = null)
        {
            // The response becomes text now: an IRestResponse contributes its Content, a string is
            // kept as it is, and any other object is serialized to JSON.
            var json = MontaJson(metodo, headers, statusCode, endPoint, requestBody, TextoDaResposta(resposta));
            return EmSegundoPlano(() => Gravar(log, severidade ?? SeveridadePorStatus(statusCode, null), null, json));
        }

        /// <summary>
        /// Form that takes the outside service's response; the status code comes from it and the
        /// severity from the map (status code, or -1 for any).
        /// </summary>
        public static Task GravarLogRequisicaoAsync(SisLogBaseModel log, Method metodo, object headers, string requestBody, IRestResponse resposta, Dictionary<int, int> severidades = null)
        {
            // With no response, the status is 0 and the endpoint null; the endpoint prefers the
            // full ResponseUri and falls back to the request's Resource.
            var statusCode = resposta != null ? (int)resposta.StatusCode : 0;
            var endPoint = resposta?.ResponseUri?.ToString() ?? resposta?.Request?.Resource;
            var json = MontaJson(metodo, headers, statusCode, endPoint, requestBody, resposta?.Content);
            return EmSegundoPlano(() => Gravar(log, SeveridadePorStatus(statusCode, severidades), null, json));
        }

        private static Task EmSegundoPlano(Action gravacao)
        {
            // Runs on the thread pool; the catch turns every failure into a console line, so
            // callers may await the task or drop it without any exception surfacing.
            return Task.Run(() =>
            {
                try
                {
                    gravacao();
                }
                catch (Exception e)
                {
                    Console.WriteLine("SisLog: falha ao gravar log: " + e.Message);
                }
            });
        }

        private static SisLogGravacaoResult Gravar(SisLogBaseModel log, EnumListaSeveridades severidade, SisLogExcecaoModel excecao, SisLogJsonModel json)
        {
            // A null log returns Id 0 without touching the database.
            if (log == null)
                return new SisLogGravacaoResult { Id = 0, Descricao = "Log sem conteúdo não foi gravado" };

            // A new module per call, so concurrent background writes each use their own instance;
            // the static lock inside still serializes them.
            return new SisLogGravacaoModulo().Gravar(log, severidade, excecao, json);
        }
        #endregion

        #region Consulta, exportação e limpeza
        public static List<SisLogPesquisaResult> ObterLogs(SisLogPesquisaRequest filtro, int usuario)
        {
            // A null filter becomes an empty request, which applies only the user's company
            // restriction.
            return new SisLogGravacaoModulo().ObterLogs(filtro ?? new SisLogPesquisaRequest(), usuario);
        }

        /// <summary>
        /// The logs of the search as an Excel (xls) sheet, one row per entry.
        /// </summary>
        public static byte[] ExportarLogs(SisLogPesquisaRequest filtro, int usuario)
        {
            var logs = ObterLogs(filtro, usuario);
            var colunas = new[] { "Sequência", "Data", "Empresa", "Revenda", "Filial", "Usuário", "Login", "Processo", "Operação", "Severidade", "Descrição", "Detalhes", "Exceção", "EndPoint", "Status" };

            var workbook = new HSSFWorkbook();
            var planilha = workbook.CreateSheet("Logs");
            // Row 0 holds the headers, so data rows start at 1, in the same column order as
            // colunas.
            var cabecalho = planilha.CreateRow(0);
            for (int i = 0; i < colunas.Length; i++)
                cabecalho.CreateCell(i).SetCellValue(colunas[i]);

            int linha = 1;
            foreach (var log in logs)
            {
                var row = planilha.CreateRow(linha++);
                var valores = new[]
                {
                    log.Sequencia.ToString(), log.DataRegistroLog.ToString("dd/MM/yyyy HH:mm:ss"), log.Empresa?.ToString(), log.Revenda?.ToString(),
                    log.NomeFilial, log.Usuario?.ToString(), log.LoginUsuario, log.NomeProcesso, log.NomeOperacao, log.DescricaoSeveridade,
                    log.Descricao, log.Detalhes.ToString(), log.DetalhesExcecao?.MessageException, log.DetalhesJson?.EndPoint,
                    log.DetalhesJson != null ? log.DetalhesJson.StatusCode.ToString() : null
                };
                for (int i = 0; i < valores.Length; i++)
                    row.CreateCell(i).SetCellValue(Limita(valores[i], 32767));
            }

            using var stream = new MemoryStream();
            workbook.Write(stream);
            // The whole workbook is built in memory and returned as the bytes of the xls file.
            return stream.ToArray();
        }

        /// <summary>
        /// Deletes the entries (and, sooner, their details) older than the retention days of the
        /// configuration: a special rule (company, dealership, process, severity) first, then the
        /// process's configuration, then the branch's; -1 in a branch means "the others". Returns
        /// whether anything was deleted.
        /// </summary>
        public static bool ApagarLogs(SisLogConfigCompletaModel configuracao, int usuario)
        {
            // A null configuration deletes nothing and returns false.
            if (configuracao == null)
                return false;

            return new SisLogGravacaoModulo().ApagarLogs(configuracao, usuario);
        }
        #endregion

        #region Apoio
        /// <summary>
        /// Lookup order: the exact status in the given map, then its -1 key, then the default map
        /// by status, then Informacao. Example: with {404: 3, -1: 2}, status 404 gives 3 and status
        /// 500 gives 2. An empty map counts as no map.
        /// </summary>
        private static EnumListaSeveridades SeveridadePorStatus(int statusCode, Dictionary<int, int> severidades)
        {
            if (severidades != null && severidades.Count > 0)
            {
                if (severidades.TryGetValue(statusCode, out var porStatus))
                    return (EnumListaSeveridades)porStatus;
                if (severidades.TryGetValue(-1, out var unica))
                    return (EnumListaSeveridades)unica;
            }

            return SeveridadeDoMapa(SisLogApoioModulo.LogSeveridadeDefault(), statusCode, EnumListaSeveridades.Informacao);
        }

        private static EnumListaSeveridades SeveridadeDoMapa(Dictionary<int, int> mapa, int chave, EnumListaSeveridades padrao)
        {
            // The stored int is cast straight to the enum, so a number with no named value passes
            // through unchanged.
            if (mapa != null && mapa.TryGetValue(chave, out var severidade))
                return (EnumListaSeveridades)severidade;
            return padrao;
        }

        private static SisLogExcecaoModel MontaExcecao(Exception excecao)
        {
            if (excecao == null)
                return null;

            string parametros = null;
            // For BeltaroException, the messages from GetErrorMessage are joined one per line into
            // Parametros; other exceptions leave it null.
            if (excecao is MelveLin.ExceptionManager.BeltaroException beltaro)
                parametros = string.Join("\n", beltaro.GetErrorMessage());

            return new SisLogExcecaoModel
            {
                MessageException = excecao.Message,
                StackTrace = excecao.StackTrace,
                InnerException = excecao.InnerException?.ToString(),
                RaiseOperation = excecao.TargetSite != null ? excecao.TargetSite.DeclaringType?.FullName + "." + excecao.TargetSite.Name : excecao.GetType().FullName,
                Parametros = parametros
            };
        }

        private static SisLogJsonModel MontaJson(Method metodo, object headers, int statusCode, string endPoint, string requestBody, string responseBody)
        {
            return new SisLogJsonModel
            {
                Metodo = metodo.ToString().ToUpperInvariant(),
                RequestHeader = ParaTexto(headers),
                StatusCode = statusCode,
                EndPoint = endPoint,
                RequestBody = requestBody,
                ResponseBody = responseBody
            };
        }

        private static string TextoDaResposta(object resposta)
        {
            if (resposta is IRestResponse restResponse)
                return restResponse.Content;
            return ParaTexto(resposta);
        }

        private static string ParaTexto(object valor)
        {
            if (valor == null)
                return null;
            if (valor is string texto)
                return texto;
            // Only null and strings skip serialization; every other value, numbers included, goes
            // through JsonConvert.
            return JsonConvert.SerializeObject(valor);
        }

        internal static string Limita(string texto, int tamanho)
        {
            if (texto == null)
                return null;
            // Null passes through; for example ("abcdef", 4) gives "abcd".
            return texto.Length > tamanho ? texto.Substring(0, tamanho) : texto;
        }
        #endregion

        /// <summary>
        /// The module that reads and writes the log tables, one instance (one connection) per
        /// call, so the background writes don't share a connection.
        /// </summary>
        private class SisLogGravacaoModulo : BaseModulo
        {
            /// <summary>
            /// Static, so it is shared by every instance: only one write at a time runs the MAX+1
            /// read and the insert, and two background threads cannot take the same sequence.
            /// </summary>
            private static readonly object travaSequencia = new object();

            public SisLogGravacaoModulo() : base(null) { }

            public SisLogGravacaoResult Gravar(SisLogBaseModel log, EnumListaSeveridades severidade, SisLogExcecaoModel excecao, SisLogJsonModel json)
            {
                lock (travaSequencia)
                {
                    // One transaction covers process registration, the debug check and all
                    // inserts; any exception rolls it back and is rethrown at the end.
                    DbTransaction transacao = DbContext.BeginTrasaction();
                    try
                    {
                        var processos = new SisProcessoLogModulo(DbContext);
                        // The process row is registered inside the same transaction, so the debug
                        // rollback just below also undoes that registration.
                        if (!processos.ExisteProcessoGravado((int)log.Processo, transacao))
                            processos.GravaProcesso(log.Processo, transacao);

                        if (severidade == EnumListaSeveridades.Debug && processos.VerificaSeProcessoGravaDebug(log.Processo, transacao) != 'S')
                        {
                            DbContext.RollbackTransaction(transacao);
                            return new SisLogGravacaoResult { Id = 0, Descricao = "O processo não grava logs de depuração" };
                        }

                        new SisOperacaoLogModulo(DbContext).VerificaOperacaoCadastrada(log.Processo, log.Operacao, transacao);

                        // The next sequence is the highest one plus 1; an empty table gives 1. The
                        // detail rows reuse this same number as their key.
                        var sequencia = DbContext.ObterScalar<long>("SELECT COALESCE(MAX(SEQUENCIA), 0) + 1 FROM SIS_LOG", null, transacao);
                        // A means both details, X an exception only, J a request only, and N
                        // neither.
                        var detalhes = excecao != null && json != null ? 'A' : excecao != null ? 'X' : json != null ? 'J' : 'N';

                        // The timestamp is the server's local time, and the description is cut to
                        // 4000 characters.
                        DbContext.Execute(@"INSERT INTO SIS_LOG (SEQUENCIA, DATA_REGISTRO_LOG, EMPRESA, REVENDA, USUARIO, PROCESSO, OPERACAO, SEVERIDADE, DESCRICAO, DETALHES)
                                            VALUES (:Sequencia, :DataRegistroLog, :Empresa, :Revenda, :Usuario, :Processo, :Operacao, :Severidade, :Descricao, :Detalhes)",
                            new
                            {
                                Sequencia = sequencia,
                                DataRegistroLog = DateTime.Now,
                                log.Empresa,
                                log.Revenda,
                                log.Usuario,
                                Processo = (int)log.Processo,
                                log.Operacao,
                                Severidade = (int)severidade,
                                Descricao = Limita(log.Descricao, 4000),
                                Detalhes = detalhes.ToString()
                            }, transacao);

                        if (excecao != null)
                        {
                            // The detail model passed in is changed in place so that it carries
                            // the new sequence.
                            excecao.Sequencia = sequencia;
                            DbContext.Execute(@"INSERT INTO SIS_LOG_EXCECAO (SEQUENCIA, STACK_TRACE, INNER_EXCEPTION, MESSAGE_EXCEPTION, RAISE_OPERATION, PARAMETROS)
                                                VALUES (:Sequencia, :StackTrace, :InnerException, :MessageException, :RaiseOperation, :Parametros)", excecao, transacao);
                        }

                        if (json != null)
                        {
                            json.Sequencia = sequencia;
                            DbContext.Execute(@"INSERT INTO SIS_LOG_JSON (SEQUENCIA, REQUEST_BODY, REQUEST_HEADER, RESPONSE_BODY, END_POINT, METODO, STATUS_CODE)
                                                VALUES (:Sequencia, :RequestBody, :RequestHeader, :ResponseBody, :EndPoint, :Metodo, :StatusCode)", json, transacao);
                        }

                        DbContext.CommitTransaction(transacao);
                        return new SisLogGravacaoResult { Id = sequencia, Descricao = $"Log {sequencia} gravado" };
                    }
                    catch
                    {
                        DbContext.RollbackTransaction(transacao);
                        throw;
                    }
                }
            }

            public List<SisLogPesquisaResult> ObterLogs(SisLogPesquisaRequest filtro, int usuario)
            {
                // "1 = 1" lets every filter below start with AND, whichever filters are present.
                var where = new StringBuilder(" WHERE 1 = 1");
                var parametros = new Dapper.DynamicParameters();

                // Only group 0 sees every company's logs; the others, the companies of their menus.
                if (new SisLogApoioModulo(DbContext).GrupoDoUsuario(usuario) != 0)
                {
                    where.Append(" AND SL.EMPRESA IN (SELECT DISTINCT EMPRESA FROM GER_USUARIO_MENU WHERE USUARIO = :usuarioConsulta)");
                    parametros.Add("usuarioConsulta", usuario);
                }

                // Each list gets its own parameter name, so the four IN clauses never collide.
                AdicionaLista(where, parametros, "SL.EMPRESA", "empresas", filtro.Empresa);
                AdicionaLista(where, parametros, "SL.REVENDA", "revendas", filtro.Revenda);
                AdicionaLista(where, parametros, "SL.USUARIO", "usuarios", filtro.Usuario);
                AdicionaLista(where, parametros, "SL.OPERACAO", "operacoes", filtro.Operacao);

                // A process or sequence of 0 or less counts as no filter.
                if (filtro.Processo.HasValue && filtro.Processo.Value > 0)
                {
                    where.Append(" AND SL.PROCESSO = :processo");
                    parametros.Add("processo", filtro.Processo.Value);
                }
                if (filtro.Sequencia.HasValue && filtro.Sequencia.Value > 0)
                {
                    where.Append(" AND SL.SEQUENCIA = :sequencia");
                    parametros.Add("sequencia", filtro.Sequencia.Value);
                }
                if (!string.IsNullOrWhiteSpace(filtro.Descricao))
                {
                    where.Append(" AND UPPER(SL.DESCRICAO) LIKE :descricao");
                    // Both sides are upper-cased and the text is wrapped in %, so this is a
                    // case-insensitive contains search on the trimmed text.
                    parametros.Add("descricao", "%" + filtro.Descricao.Trim().ToUpper() + "%");
                }
                if (filtro.DataInicioRegistroLog.HasValue)
                {
                    where.Append(" AND SL.DATA_REGISTRO_LOG >= :dataInicio");
                    parametros.Add("dataInicio", filtro.DataInicioRegistroLog.Value);
                }
                if (filtro.DataFinalRegistroLog.HasValue)
                {
                    where.Append(" AND SL.DATA_REGISTRO_LOG <= :dataFinal");
                    // The bound is inclusive against the full timestamp, so a final date at
                    // midnight leaves out that day's later entries.
                    parametros.Add("dataFinal", filtro.DataFinalRegistroLog.Value);
                }
                if (filtro.Detalhes != null && filtro.Detalhes.Count > 0)
                {
                    where.Append(" AND SL.DETALHES IN :detalhes");
                    // Detail codes are sent as strings to match the char column; Dapper expands
                    // the list into the IN clause.
                    parametros.Add("detalhes", filtro.Detalhes.Select(d => d.ToString()).ToList());
                }
                if (filtro.Severidade != null)
                {
                    // E: exactly this severity; M: this one and the more serious ones (lower codes).
                    where.Append(filtro.Severidade.TipoPesquisa == 'E' ? " AND SL.SEVERIDADE = :severidade" : " AND SL.SEVERIDADE <= :severidade");
                    // The search type decides the comparison: E matches this severity only, and
                    // any other value also takes the lower codes.
                    parametros.Add("severidade", filtro.Severidade.Severidade);
                }

                // LEFT joins keep entries even when they have no branch, process, operation, user
                // or detail row; the newest sequence comes first.
                var sql = @"SELECT SL.SEQUENCIA Sequencia, SL.DATA_REGISTRO_LOG DataRegistroLog, SL.EMPRESA Empresa, SL.REVENDA Revenda,
                                   SL.USUARIO Usuario, SL.PROCESSO Processo, SL.OPERACAO Operacao, SL.SEVERIDADE Severidade,
                                   SL.DESCRICAO Descricao, SL.DETALHES Detalhes,
                                   COALESCE(GR.NOME_FANTASIA, GR.RAZAO_SOCIAL) NomeFilial,
                                   SP.DESCRICAO NomeProcesso, SO.DESCRICAO NomeOperacao, GU.NOME LoginUsuario,
                                   SJ.SEQUENCIA SequenciaJson, SJ.REQUEST_BODY RequestBodyJson, SJ.REQUEST_HEADER RequestHeaderJson,
                                   SJ.RESPONSE_BODY ResponseBodyJson, SJ.END_POINT EndPointJson, SJ.METODO MetodoJson, SJ.STATUS_CODE StatusCodeJson,
                                   SE.SEQUENCIA SequenciaExcecao, SE.STACK_TRACE StackTraceExcecao, SE.INNER_EXCEPTION InnerExceptionExcecao,
                                   SE.MESSAGE_EXCEPTION MessageExceptionExcecao, SE.RAISE_OPERATION RaiseOperationExcecao, SE.PARAMETROS ParametrosExcecao
                              FROM SIS_LOG SL
                              LEFT OUTER JOIN GER_REVENDA GR ON (GR.EMPRESA = SL.EMPRESA AND GR.REVENDA = SL.REVENDA)
                              LEFT OUTER JOIN SIS_PROCESSO_LOG SP ON (SP.PROCESSO = SL.PROCESSO)
                              LEFT OUTER JOIN SIS_OPERACAO_LOG SO ON (SO.PROCESSO = SL.PROCESSO AND SO.OPERACAO = SL.OPERACAO)
                              LEFT OUTER JOIN GER_USUARIO GU ON (GU.USUARIO = SL.USUARIO)
                              LEFT OUTER JOIN SIS_LOG_JSON SJ ON (SJ.SEQUENCIA = SL.SEQUENCIA)
                              LEFT OUTER JOIN SIS_LOG_EXCECAO SE ON (SE.SEQUENCIA = SL.SEQUENCIA)" + where + @"
                             ORDER BY SL.SEQUENCIA DESC";

                return DbContext.ObterLista<SisLogPesquisaModel>(sql, parametros).Select(m =>
                {
                    SisLogPesquisaResult resultado = m;
                    // A joined detail row has a sequence above 0; without one, DetalhesExcecao or
                    // DetalhesJson is left unset.
                    if (m.SequenciaExcecao > 0)
                        resultado.DetalhesExcecao = new SisLogExcecaoModel
                        {
                            Sequencia = m.SequenciaExcecao,
                            StackTrace = m.StackTraceExcecao,
                            InnerException = m.InnerExceptionExcecao,
                            MessageException = m.MessageExceptionExcecao,
                            RaiseOperation = m.RaiseOperationExcecao,
                            Parametros = m.ParametrosExcecao
                        };
                    if (m.SequenciaJson > 0)
                        resultado.DetalhesJson = new SisLogJsonModel
                        {
                            Sequencia = m.SequenciaJson,
                            RequestBody = m.RequestBodyJson,
                            RequestHeader = m.RequestHeaderJson,
                            ResponseBody = m.ResponseBodyJson,
                            EndPoint = m.EndPointJson,
                            Metodo = m.MetodoJson,
                            StatusCode = m.StatusCodeJson
                        };
                    return resultado;
                }).ToList();
            }

            /// <summary>
            /// "1, 2,x" → IN (1, 2): only the numeric entries are kept.
            /// </summary>
            private static void AdicionaLista(StringBuilder where, Dapper.DynamicParameters parametros, string coluna, string nome, string valores)
            {
                if (string.IsNullOrWhiteSpace(valores))
                    return;

                // Entries that do not parse as integers are dropped silently; when none parse, no
                // filter is added at all.
                var lista = valores.Split(',').Select(v => int.TryParse(v.Trim(), out var n) ? (int?)n : null).Where(n => n.HasValue).Select(n => n.Value).ToList();
                if (lista.Count == 0)
                    return;

                where.Append($" AND {coluna} IN :{nome}");
                parametros.Add(nome, lista);
            }

            public bool ApagarLogs(SisLogConfigCompletaModel configuracao, int usuario)
            {
                // Maps each configuration Id to its list of retention days per severity. Entries
                // without an Id are skipped, and ToDictionary throws if two entries share an Id.
                var detalhesConfiguracao = (configuracao.DetalhesConfiguracao ?? new List<SisLogConfigBaseModel>())
                    .Where(d => d.Id.HasValue).ToDictionary(d => d.Id.Value, d => d.Configuracao ?? new List<SisLogConfigDiasRetencaoModel>());
                // Counts rows deleted across all tiers: detail rows from the detail phase plus
                // entries from the entry phase.
                int apagados = 0;

                // 1. Special rules: company/dealership (-1 = any), process and severity.
                foreach (var especial in configuracao.ConfiguracoesEspeciais ?? new List<SisLogConfigRetencaoEspecialModel>())
                {
                    var filtro = new StringBuilder(" WHERE L.PROCESSO = :processo AND L.SEVERIDADE = :severidade");
                    // Deletes only this exact process and severity, limited to the rule's company
                    // and dealership unless those are -1.
                    var parametros = new Dapper.DynamicParameters(new { processo = (int)especial.Processo, severidade = (int)especial.Severidade });
                    FiltroFilial(filtro, parametros, especial.Empresa, especial.Revenda);
                    apagados += ApagaAntigos(filtro.ToString(), parametros, especial.DiasRetencaoLog, especial.DiasRetencaoDetalhes);
                }

                // 2. Processes with their own retention configuration, except what a special rule covers.
                foreach (var processo in configuracao.ConfiguracoesPorProcesso ?? new List<SisProcessoLogModel>())
                {
                    // Skipped when the process has no configuration or points to an Id missing
                    // from the map.
                    if (!processo.ConfiguracaoRetencao.HasValue || !detalhesConfiguracao.TryGetValue(processo.ConfiguracaoRetencao.Value, out var dias))
                        continue;

                    foreach (var dia in dias)
                    {
                        // SemRegraEspecial leaves out the entries a special rule covers, so the
                        // process's days never override the rule.
                        var filtro = " WHERE L.PROCESSO = :processo AND L.SEVERIDADE = :severidade" + SemRegraEspecial;
                        var parametros = new Dapper.DynamicParameters(new { processo = processo.Processo, severidade = (int)dia.Severidade });
                        apagados += ApagaAntigos(filtro, parametros, dia.DiasRetencaoLog, dia.DiasRetencaoDetalhes);
                    }
                }

                // 3. Branches, except processes with their own configuration and special rules.
                foreach (var filial in configuracao.ConfiguracoesPorFilial ?? new List<SisLogConfigFilialModel>())
                {
                    if (!detalhesConfiguracao.TryGetValue(filial.ConfigRetencao, out var dias))
                        continue;

                    foreach (var dia in dias)
                    {
                        // Leaves out the entries covered by special rules and every process that
                        // has its own retention configuration; only the remaining entries fall to
                        // the branch's days.
                        var filtro = new StringBuilder(" WHERE L.SEVERIDADE = :severidade" + SemRegraEspecial +
                            " AND NOT EXISTS (SELECT 1 FROM SIS_PROCESSO_LOG P WHERE P.PROCESSO = L.PROCESSO AND P.CONFIG_RETENCAO_PADRAO IS NOT NULL)");
                        var parametros = new Dapper.DynamicParameters(new { severidade = (int)dia.Severidade });

                        // Company -1 covers entries whose company and dealership (null counted as
                        // 0) have no row in SIS_LOG_PARAMETRO_PADRAO; dealership -1 does the same
                        // within one company, and anything else matches the exact branch.
                        if (filial.Empresa == -1)
                            filtro.Append(" AND NOT EXISTS (SELECT 1 FROM SIS_LOG_PARAMETRO_PADRAO F WHERE F.EMPRESA = COALESCE(L.EMPRESA, 0) AND F.REVENDA = COALESCE(L.REVENDA, 0))");
                        else if (filial.Revenda == -1)
                        {
                            filtro.Append(" AND COALESCE(L.EMPRESA, 0) = :empresa AND NOT EXISTS (SELECT 1 FROM SIS_LOG_PARAMETRO_PADRAO F WHERE F.EMPRESA = COALESCE(L.EMPRESA, 0) AND F.REVENDA = COALESCE(L.REVENDA, 0))");
                            parametros.Add("empresa", filial.Empresa);
                        }
                        else
                            FiltroFilial(filtro, parametros, filial.Empresa, filial.Revenda);

                        apagados += ApagaAntigos(filtro.ToString(), parametros, dia.DiasRetencaoLog, dia.DiasRetencaoDetalhes);
                    }
                }

                if (apagados > 0)
                {
                    // The cleanup records itself through this module's own Gravar, synchronously
                    // and under the same lock, and only when something was deleted.
                    Gravar(new SisLogBaseModel
                    {
                        Processo = EnumListaProcessos.SisLog,
                        Operacao = 0,
                        Usuario = usuario,
                        Descricao = $"Limpeza de logs: {apagados} registros excluídos"
                    }, EnumListaSeveridades.Informacao, null, null);
                }

                return apagados > 0;
            }

            /// <summary>
            /// A special rule with company or dealership -1 matches any value; an entry's null
            /// company or dealership counts as 0.
            /// </summary>
            private const string SemRegraEspecial = " AND NOT EXISTS (SELECT 1 FROM SIS_LOG_RETENCAO_ESPECIAL E WHERE E.PROCESSO = L.PROCESSO AND E.SEVERIDADE = L.SEVERIDADE" +
                " AND (E.EMPRESA = -1 OR E.EMPRESA = COALESCE(L.EMPRESA, 0)) AND (E.REVENDA = -1 OR E.REVENDA = COALESCE(L.REVENDA, 0)))";

            /// <summary>
            /// Entries without company or dealership count as 0 (the "não depende da filial" rows).
            /// </summary>
            private static void FiltroFilial(StringBuilder filtro, Dapper.DynamicParameters parametros, int empresa, int revenda)
            {
                // Example: company 2 with dealership -1 adds only the company filter, so every
                // dealership of company 2 matches.
                if (empresa != -1)
                {
                    filtro.Append(" AND COALESCE(L.EMPRESA, 0) = :empresa");
                    parametros.Add("empresa", empresa);
                }
                if (revenda != -1)
                {
                    filtro.Append(" AND COALESCE(L.REVENDA, 0) = :revenda");
                    parametros.Add("revenda", revenda);
                }
            }

            /// <summary>
            /// Details older than diasDetalhes go first; then the entries older than diasLog, with
            /// whatever details they still have. Zero or fewer days keeps everything.
            /// </summary>
            private int ApagaAntigos(string filtro, Dapper.DynamicParameters parametros, int diasLog, int diasDetalhes)
            {
                int apagados = 0;
                // Each call uses its own transaction, so a failure in a later rule leaves the
                // earlier rules' deletions committed.
                DbTransaction transacao = DbContext.BeginTrasaction();
                try
                {
                    if (diasDetalhes > 0)
                    {
                        // The limit is today's midnight minus the days. For example, 30 detail
                        // days on 15/06 give 16/05 00:00, and only entries strictly before it lose
                        // their details.
                        parametros.Add("limite", DateTime.Now.Date.AddDays(-diasDetalhes));
                        var entradas = "SELECT L.SEQUENCIA FROM SIS_LOG L" + filtro + " AND L.DATA_REGISTRO_LOG < :limite";
                        apagados += DbContext.Execute("DELETE FROM SIS_LOG_EXCECAO WHERE SEQUENCIA IN (" + entradas + ")", parametros, transacao);
                        apagados += DbContext.Execute("DELETE FROM SIS_LOG_JSON WHERE SEQUENCIA IN (" + entradas + ")", parametros, transacao);
                    }

                    if (diasLog > 0)
                    {
                        // Adding "limite" again replaces the detail limit with the entry limit in
                        // the same parameter set.
                        parametros.Add("limite", DateTime.Now.Date.AddDays(-diasLog));
                        var entradas = "SELECT L.SEQUENCIA FROM SIS_LOG L" + filtro + " AND L.DATA_REGISTRO_LOG < :limite";
                        // Details are deleted before the entries, because the subquery reads
                        // SIS_LOG and would no longer find them afterwards; only the SIS_LOG
                        // deletions are added to the count here.
                        DbContext.Execute("DELETE FROM SIS_LOG_EXCECAO WHERE SEQUENCIA IN (" + entradas + ")", parametros, transacao);
                        DbContext.Execute("DELETE FROM SIS_LOG_JSON WHERE SEQUENCIA IN (" + entradas + ")", parametros, transacao);
                        apagados += DbContext.Execute("DELETE FROM SIS_LOG WHERE SEQUENCIA IN (" + entradas + ")", parametros, transacao);
                    }

                    DbContext.CommitTransaction(transacao);
                    return apagados;
                }
                catch
                {
                    DbContext.RollbackTransaction(transacao);
                    throw;
                }
            }
        }
    }
}
