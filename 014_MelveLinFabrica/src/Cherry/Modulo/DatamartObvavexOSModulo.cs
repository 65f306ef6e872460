/*
 * Reads dealer records for one company and branch (empresa, revenda) from the database and sends
 * them as JSON to the Obvavex integrator. There is one public Transmit method per data set:
 * service-order parts, services, service orders, parts stock, labor entries, parts and service
 * budgets, budgets and vehicle stock. Every Transmit method checks that its operation is enabled,
 * then chooses between an initial load and an incremental run. It builds engine-specific SQL,
 * binds parameters through ObterDados, and sends rows either one per request or in arrays of up to
 * 1000. Checkpoints, per-row logs and errors are recorded through GerFabricasModulo and the
 * base-class helpers.
 */
#region Usings

using MelveLin.DTO.Models.Fabrica.Obvavex;
using MelveLin.DTO.Models.Geral.Fabrica;
using MelveLin.DTO.Models.SisLog;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Obvavex.Modulo;
using MelveLin.Geral.Modulos.Fabricas;
using MelveLin.SisLog.Modulo;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

#endregion

namespace MelveLin.Fabrica.Cherry.Modulo
{
    /// <summary>
    /// Adds brand-specific queries and send loops on top of DatamartObvavexModulo. Members such as
    /// parametros, DbContext, getToken, TransmitirObvavex, ValidaIntegracao, limitarBuscaSQL and
    /// the log helpers come from there and are not declared in this class. Queries bind
    /// osDados.Empresa and osDados.Revenda from each call's argument, while the error log in every
    /// catch block uses parametros.Empresa and parametros.Revenda.
    /// </summary>
    public class DatamartObvavexOSModulo : DatamartObvavexModulo, IDisposable
    {
        /// <summary>
        /// Per-instance state holder for the brand's integration. It supplies operation settings
        /// (ObterDadosOperacaoFabrica), the initial-load flag (CargaInicialEnviada) and the last
        /// movement date for incremental runs. It also stores batch checkpoints
        /// (AtualizarDataCargaInicial) and one process record per incremental send
        /// (RegistrarProcessoFabrica). It is created inline, so each instance of this class gets
        /// its own.
        /// </summary>
        private readonly GerFabricasModulo _gerFabricasModulo = new GerFabricasModulo();
        /// <summary>
        /// Brand code passed as the first key to GerFabricasModulo, so flags, checkpoints and
        /// process records are kept per brand and operation. It is readonly, so it cannot change
        /// after the constructor finishes.
        /// </summary>
        private readonly string _marca;
        /// <summary>
        /// Serializer settings applied to the payloads sent to the integrator. The log helpers
        /// further down serialize with default settings, so the Json kept in a log entry can show
        /// dates in a different format from the one actually sent.
        /// </summary>
        private readonly JsonSerializerSettings settingsJson;

        /// <summary>
        /// The base constructor receives empresa and revenda and runs before this body. The body
        /// then prepares the serializer settings and resolves the brand code used by every Transmit
        /// method.
        /// </summary>
        public DatamartObvavexOSModulo(string empresa, string revenda) : base(empresa, revenda)
        {
            // With DateTimeZoneHandling.Utc, Json.NET converts Local DateTime values to UTC before
            // formatting and treats Unspecified ones as UTC without shifting them. T and Z in the
            // pattern are written literally. Example: a Local 10:00 on a machine at UTC-3 is
            // written with T13:00:00Z, while an Unspecified 10:00 is written with T10:00:00Z.
            settingsJson = new JsonSerializerSettings
            {
                DateFormatString = "yyyy-MM-ddTHH:mm:ssZ",
                DateTimeZoneHandling = DateTimeZoneHandling.Utc
            };

            _marca = "CHE";
            // The brand code that ends up in _marca is the value returned here. Every
            // GerFabricasModulo call that takes _marca depends on it, and the constructor is the
            // only place it is set.
            _marca = ObterMarcaCadastradaObvavex();
        }

        /// <summary>
        /// Sends service-order parts. In an incremental run, each row newer than the last recorded
        /// movement goes in its own request and gets a process record. During an initial load,
        /// which happens only inside the scheduled window and before the load is flagged as sent,
        /// rows go out as JSON arrays of at most 1000 with a checkpoint per batch. Any exception,
        /// including a disabled integration, ends in the catch, and the method still returns its
        /// normal message.
        /// </summary>
        public string TrasmitirOSPecas(DadosFabricaModel osDados)
        {
            // Holds the number of rows fetched. It is set before anything is sent, so it counts
            // rows read rather than rows the endpoint accepted. It stays 0 when the integration is
            // disabled, when nothing is found, or when an exception occurs before the fetch.
            var retorno = 0;
            try
            {
                // If the operation is disabled, the BeltaroException (status 412) goes straight to
                // this method's own catch. The caller then receives the usual text with a count of
                // 0, and the reason appears only in the error log.
                if (!ValidaIntegracao(DatamartOperacoesEnum.OSPecas))
                    throw new BeltaroException("Integração para Peças de Ordem de Serviços não habilitada", null,
                        (int)System.Net.HttpStatusCode.PreconditionFailed);

                // Stays null unless an initial load is running and the operation record has
                // DtaCargaInicial. Whether it has a value selects both the SQL filter in
                // ObterQueryPecaOS and the parameter set in ObterDados.
                DateTime? dtaCargaInicial = null;
                // Only an initial upper bound. An incremental run never binds it, and an initial
                // load always replaces it a few lines below, so this 1000-day offset never reaches
                // a query.
                var dataCargaInicioIntegracao = DateTime.Now.AddDays(-1000);
                // Captured once before the loop. In incremental mode, every process record of this
                // run carries this same moment. In initial-load mode it is refreshed at the start
                // of each batch for the hour check.
                var dataTransmissao = DateTime.Now;
                // Requested once per run and reused for every send and every log entry, however
                // many batches follow.
                var token = getToken();
                // Resource name handed to TransmitirObvavex through DatamartDadosTransmissao.
                // RegistrarLog appends it to parametros.ApiIntegradorUrl to form the logged URL.
                var endpoint = "sta_ospcs";

                // Per-brand, per-operation configuration. It may be null, and the ?. accesses
                // below then yield null dates instead of throwing.
                var integradorFabrica = _gerFabricasModulo.ObterDadosOperacaoFabrica(_marca, DatamartOperacoesEnum.OSPecas);
                // True only when HorarioAgendado reports the scheduled window and the initial load
                // for this brand and operation is not yet marked as sent. In every other case the
                // run is incremental.
                var cargaInicial = HorarioAgendadoCargaInicial(_marca, DatamartOperacoesEnum.OSPecas);

                if (cargaInicial)
                {
                    // Lower bound of the initial-load window. Example: with DtaCargaInicial at day
                    // D1 and DtaInicioIntegracao at day D2, the query selects requisitions between
                    // D1 and D2 inclusive. Without DtaCargaInicial it selects only requisitions
                    // before D2.
                    dtaCargaInicial = integradorFabrica?.DtaCargaInicial;
                    // The upper bound comes from the configuration when it is set. Otherwise
                    // ObterDataCargaInicial reads a date from the database, or falls back to 2000
                    // days before now when its query returns no row.
                    dataCargaInicioIntegracao = integradorFabrica?.DtaInicioIntegracao ??
                                                ObterDataCargaInicial(osDados, DatamartOperacoesEnum.OSPecas);
                }

                // The two flags passed here must match the branch ObterDados takes from
                // cargaInicial and dtaCargaInicial.HasValue. The SQL names placeholders
                // (:DataCargaInicial, :DataInicioIntegracao, :DataUltimoMovimento) that the
                // anonymous parameter object has to supply, so a mismatch leaves a placeholder
                // unbound.
                var query = ObterQueryPecaOS(cargaInicial, dtaCargaInicial.HasValue);
                // Rows arrive capped by limitarBuscaSQL and ordered by requisition date. This
                // ordering is what makes the first row of each batch the oldest one in it.
                var dados = ObterDados<PecaOrdemServicoModel>(DatamartOperacoesEnum.OSPecas, query, osDados, dtaCargaInicial, dataCargaInicioIntegracao, cargaInicial);

                // With no rows, nothing is sent or recorded. During an initial load this also
                // means RegistrarFinalCargaInicial is not called, so the next scheduled run
                // attempts the initial load again.
                if (dados.Any())
                {
                    retorno = dados.Count;
                    // contadorLote counts the rows in the open batch and goes back to 0 after each
                    // flush. count is the running total, compared with dados.Count to detect the
                    // last row.
                    var contadorLote = 0;
                    var count = 0;
                    // Buffer used only in initial-load mode. It holds at most 1000 rows at a time.
                    var listaLote = new List<PecaOrdemServicoModel>();

                    foreach (var item in dados)
                    {
                        // A new object is built for every row. In initial-load mode, only the one
                        // created on the row that closes a batch receives a payload and is sent;
                        // the others are discarded.
                        var dadosTransmissao = new DatamartDadosTransmissao
                        {
                            Token = token,
                            Endpoint = endpoint
                        };

                        // Incremental mode sends one request per row, so 300 new rows mean 300
                        // requests, each with its own process record and optional log entry.
                        if (!cargaInicial)
                        {
                            // Serializes a single object, not an array. The batch branch sends
                            // arrays, so the endpoint receives both shapes depending on the mode.
                            dadosTransmissao.ArquivoJson = JsonConvert.SerializeObject(item, settingsJson);
                            // The response feeds IsSuccessful and the log. A failed send does not
                            // stop the loop, and the next row is still sent.
                            var response = TransmitirObvavex(dadosTransmissao);

                            // Records this send under the brand and operation, with the run's
                            // start time and whether the response reported success.
                            var rpFabricaModel = _gerFabricasModulo.ParseToProcessofabricaModel(osDados, dataTransmissao, (int)DatamartOperacoesEnum.OSPecas, response.IsSuccessful, _marca);
                            _gerFabricasModulo.RegistrarProcessoFabrica(rpFabricaModel);

                            // Detailed logging is opt-in. Only the exact string "S" enables it, so
                            // "s", an empty string or null leave it off.
                            if (parametros.ApiIntegradorLog == "S")
                            {
                                var descricaoLog = $"Nro OS = {item.NroOS}, Peça = {item.ProdutoId} - {item.ProdutoNm}";
                                
                                // 'D' marks a row sent on its own, and the batch branch passes
                                // 'C'. RegistrarLog copies the letter into
                                // LogProcessoObvavexModel.CargaInicial.
                                var dadosLog = ParseOSPecasToDadoLog(osDados, token, endpoint, response, item, descricaoLog, 'D');
                                RegistrarLog(dadosLog);
                            }
                        }
                        else
                        {
                            // Initial-load mode buffers the rows and flushes them as one array
                            // when the batch is complete.
                            listaLote.Add(item);
                            contadorLote++;
                            count++;

                            // Runs on the first row of every batch, which is row 1, 1001, 2001 and
                            // so on of the result.
                            if (contadorLote == 1)
                            {
                                // Refreshed for each batch, so the hour check uses the time the
                                // batch starts rather than the time the run started.
                                dataTransmissao = DateTime.Now;

                                // A checkpoint is written only while the current hour is before
                                // the end hour of the load window, and minutes are ignored.
                                // Example: with DtHorarioCargaFim at 06:00, a batch starting at
                                // 05:59 (hour 5) is checkpointed, while one starting at 06:01
                                // (hour 6) is not. DtHorarioCargaFim must have a value, or .Value
                                // throws and the run ends in the catch.
                                if (dataTransmissao.Hour < parametros.DtHorarioCargaFim.Value.Hour)
                                {
                                    // Stores the first row's DataRequisicao as this brand and
                                    // operation's initial-load date. Because the query is in
                                    // ascending order, that is the oldest date of the batch about
                                    // to be sent.
                                    var processoFabricaModel = _gerFabricasModulo.ParseToProcessoFabricaModel(_marca, osDados, item.DataRequisicao, (int)DatamartOperacoesEnum.OSPecas);
                                    _gerFabricasModulo.AtualizarDataCargaInicial(processoFabricaModel);
                                }
                            }

                            // Flushes when the batch reaches 1000 rows or when the last row has
                            // been buffered. Example: 2500 rows flush after rows 1000, 2000 and
                            // 2500, sending arrays of 1000, 1000 and 500.
                            if (count == dados.Count || contadorLote == 1000)
                            {
                                // The whole buffer goes out as one JSON array, with the same date
                                // settings as single sends.
                                dadosTransmissao.ArquivoJson = JsonConvert.SerializeObject(listaLote, settingsJson);
                                // No RegistrarProcessoFabrica call follows a batch send; progress
                                // in this mode is tracked by the checkpoint and the final flag.
                                var response = TransmitirObvavex(dadosTransmissao);

                                // Every buffered row is logged against the one shared batch
                                // response, so a rejected batch shows as failed for each row in
                                // it.
                                foreach (var item2 in listaLote)
                                {
                                    if (parametros.ApiIntegradorLog == "S")
                                    {
                                        var descricaoLog = $"Nro OS = {item2.NroOS}, Peça = {item2.ProdutoId} - {item2.ProdutoNm} - envio em lote";
                                        var dadosLog = ParseOSPecasToDadoLog(osDados, token, endpoint, response, item2, descricaoLog, 'C');
                                        RegistrarLog(dadosLog);
                                    }
                                }

                                // Clearing after serialization leaves the payload string
                                // untouched. Setting contadorLote back to 0 makes the next row the
                                // first of a new batch, which triggers a new checkpoint.
                                listaLote.Clear();
                                contadorLote = 0;

                                // The initial load is flagged as finished only after the final
                                // flush. An exception in any earlier batch skips this call,
                                // leaving the flag unset for the next scheduled run.
                                if (count == dados.Count)
                                    RegistrarFinalCargaInicial(DatamartOperacoesEnum.OSPecas);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Every error lands here. The message is prefixed with the method name and logged
                // under the branch held in parametros, then control falls through to the normal
                // return.
                GravarLogErro(ParseToSisLogModel(Convert.ToInt32(parametros.Empresa), Convert.ToInt32(parametros.Revenda), EnumListaOperacoesIntegracaoDatamartObvavex.Erro, $"TrasmitirOSPecas - {ex.Message}"));
            }

            // Returned whether or not an exception occurred, so this text alone cannot tell a
            // failed run from a successful one.
            return $"StatusDescription: 200 OK,  Retorno: {retorno}  Ordem de Serviço Peças transmitidas com sucesso.";
        }

        /// <summary>
        /// Builds the parts query. Flags (true, true) use :DataCargaInicial and
        /// :DataInicioIntegracao, (true, false) use only :DataInicioIntegracao, and (false, either)
        /// use only :DataUltimoMovimento. :CodEmpresa and :CodRevenda are present in every variant.
        /// </summary>
        private string ObterQueryPecaOS(bool cargaInicial, bool possuiDtaCarga)
        {
            // Row-cap fragment from the base class. On SQL Server it goes directly after SELECT;
            // on Oracle it is appended as a WHERE condition near the end. On any other engine it
            // is not placed at all.
            var limiteRegistros = limitarBuscaSQL();

            var query = DbContext.IsSqlServer()
                ? $"SELECT {limiteRegistros}"
                : $"SELECT ";

            // SITUACAO comes from the romaneio direction: DIRECAO 'R' gives '1 Aprovado', and
            // anything else, NULL included, gives '2 Reprovado'. DTA_REQUISICAO is returned twice,
            // as Atualizacao and as DataRequisicao; TrasmitirOSPecas checkpoints the latter. The
            // CHE_PARAMETRO join is outer, so rows without that record keep NumeroDN as NULL.
            query +=
                @" PR.DTA_REQUISICAO AS Atualizacao, GER.CNPJ,
			    CHE.NUMERO_DN  AS NumeroDN,
			    OFA.CHASSI, 
			    OOS.NRO_OS AS NroOS,
			    OPO.NRO_REQUISICAO AS Requisicao,
			    PIE.ITEM_ESTOQUE_PUB AS ProdutoId,
                PIE.DES_ITEM_ESTOQUE AS ProdutoNm,
			    CASE
				    WHEN (PR.DIRECAO = 'R') THEN
					    '1 Aprovado'
				    ELSE
					    '2 Reprovado'
			    END AS SITUACAO,
			    OPO.QUANTIDADE,
			    OPO.VAL_UNITARIO AS ValUnitario,
			    OPO.VAL_DESCONTO AS Desconto,
			    PR.DIRECAO,
                PR.DTA_REQUISICAO AS DataRequisicao
	        FROM OFI_ORDEM_SERVICO OOS
                INNER JOIN GER_REVENDA GER ON (GER.EMPRESA = OOS.EMPRESA AND GER.REVENDA = OOS.REVENDA)
                INNER JOIN OFI_ATENDIMENTO OFA ON (OFA.EMPRESA = OOS.EMPRESA AND OFA.REVENDA = OOS.REVENDA AND OFA.CONTATO = OOS.CONTATO AND OFA.ORIGEM = 'O')
                INNER JOIN OFI_PECA_OS OPO ON (OPO.EMPRESA = OOS.EMPRESA AND OPO.REVENDA = OOS.REVENDA AND OPO.CONTATO = OOS.CONTATO AND OPO.NRO_OS = OOS.NRO_OS)
                INNER JOIN PEC_ITEM_ESTOQUE PIE ON (PIE.EMPRESA = OPO.EMPRESA AND PIE.ITEM_ESTOQUE = OPO.ITEM_ESTOQUE)
                INNER JOIN PEC_ROMANEIO PR ON (PR.EMPRESA = OPO.EMPRESA AND PR.REVENDA = OPO.REVENDA AND PR.CONTATO = OPO.CONTATO AND PR.NRO_LANCAMENTO = OPO.NRO_LANCAMENTO)
                LEFT JOIN CHE_PARAMETRO CHE ON (CHE.EMPRESA = OOS.EMPRESA AND CHE.REVENDA = OOS.REVENDA)
            WHERE OOS.EMPRESA = :CodEmpresa AND OOS.REVENDA = :CodRevenda";

            // Initial-load window on the requisition date. BETWEEN includes both ends.
            if (cargaInicial)
            {
                if (possuiDtaCarga)
                {
                    query += " AND (PR.DTA_REQUISICAO BETWEEN :DataCargaInicial AND :DataInicioIntegracao) ";
                }
                else
                {
                    // With no lower bound, every requisition before the integration start date
                    // qualifies.
                    query += " AND (PR.DTA_REQUISICAO < :DataInicioIntegracao) ";
                }
            }

            if (!cargaInicial)
            {
                // The filter is strictly greater than the stored date, so a row stamped exactly at
                // the last movement date is not selected again.
                query += " AND (PR.DTA_REQUISICAO > :DataUltimoMovimento) ";
            }

            // Oracle receives the cap as an extra AND condition, placed before ORDER BY.
            if (DbContext.IsOracle())
                query += $" and {limiteRegistros}";

            // Ascending order makes the first row of each batch the oldest, which the checkpoint
            // step in TrasmitirOSPecas depends on.
            query += " ORDER BY PR.DTA_REQUISICAO ASC";
            return query;
        }

        /// <summary>
        /// Packages one sent row and its response for RegistrarLog. Json holds the row serialized
        /// with default settings. NroOS goes through int.Parse: null or empty gives 0, but a
        /// non-numeric value throws FormatException, which stops the send loop and lands in the
        /// caller's catch.
        /// </summary>
        private DadosLogObvavexModel ParseOSPecasToDadoLog(DadosFabricaModel osDados, string _token, string _endpoint, RestSharp.IRestResponse response, PecaOrdemServicoModel item, string descricaoLog, char tipoLog)
        {
            return new DadosLogObvavexModel()
            {
                Empresa = osDados.Empresa,
                Revenda = osDados.Revenda,
                Operacao = DatamartOperacoesEnum.OSPecas,
                OperacaoLog = EnumListaOperacoesIntegracaoDatamartObvavex.OSPecas,
                Token = _token,
                EndPoint = _endpoint,
                ResultadoEnvio = response,
                DescricaoLog = descricaoLog,
                CargaInicial = tipoLog,
                Json = JsonConvert.SerializeObject(item),
                NumeroOrdemServico = string.IsNullOrEmpty(item.NroOS) ? 0 : int.Parse(item.NroOS)
            };
        }

        /// <summary>
        /// Sends service (labor) lines, both performed and cancelled ones. It uses the same
        /// incremental versus initial-load split and 1000-row batching as TrasmitirOSPecas. The
        /// checkpoint value is Atualizacao, which holds the start date for performed lines and the
        /// cancellation date for cancelled ones.
        /// </summary>
        public string TrasmitirServicos(DadosFabricaModel osDados)
        {
            // Row count for the returned text. It is assigned before any send, so it reflects rows
            // fetched.
            var retorno = 0;
            try
            {
                // A disabled integration throws a 412 BeltaroException that this method's catch
                // logs. The caller still receives the usual message with 0.
                if (!ValidaIntegracao(DatamartOperacoesEnum.Servicos))
                    throw new BeltaroException("Integração para Serviços não habilitada", null,
                        (int)System.Net.HttpStatusCode.PreconditionFailed);

                // Start-of-run time written into each incremental process record. During an
                // initial load it is reset at each batch start for the hour comparison.
                var dataTransmissao = DateTime.Now;
                var token = getToken();
                // Endpoint string carried by DatamartDadosTransmissao and used in the logged URL.
                var endpoint = "sta_ospcs";

                DateTime? dtaCargaInicial = null;
                var dataCargaInicioIntegracao = DateTime.Now.AddDays(-1000);
                // Operation settings for Servicos. A null result leaves dtaCargaInicial null and
                // passes the upper bound on to ObterDataCargaInicial.
                var integradorFabrica = _gerFabricasModulo.ObterDadosOperacaoFabrica("CHE", DatamartOperacoesEnum.Servicos);
                // Decides the mode for the whole run; the mode does not change while the loop
                // runs.
                var cargaInicial = HorarioAgendadoCargaInicial(_marca, DatamartOperacoesEnum.Servicos);

                if (cargaInicial)
                {
                    dtaCargaInicial = integradorFabrica?.DtaCargaInicial;
                    // For Servicos, ObterDataCargaInicial runs a UNION of start and cancellation
                    // dates with no ORDER BY. The date it returns is therefore whichever row the
                    // database yields first.
                    dataCargaInicioIntegracao = integradorFabrica?.DtaInicioIntegracao ?? ObterDataCargaInicial(osDados, DatamartOperacoesEnum.Servicos);
                }

                // Passes the same two flags that ObterDados derives, so the placeholders in the
                // SQL line up with the bound values.
                var query = ObterQueryServicos(cargaInicial, dtaCargaInicial.HasValue);
                // Returns at most the number of rows allowed by
                // parametros.IntervaloExecucaoService, since ObterQueryServicos caps the UNION
                // with that value.
                var dados = ObterDados<ServicoModel>(DatamartOperacoesEnum.Servicos, query, osDados, dtaCargaInicial, dataCargaInicioIntegracao, cargaInicial);

                // An empty result sends nothing and leaves the initial-load flag untouched.
                if (dados.Any())
                {
                    // Set before the loop, so an exception during sending still leaves this count,
                    // which the catch does not reset.
                    retorno = dados.Count;
                    var contadorLote = 0;
                    var count = 0;
                    var listaLote = new List<ServicoModel>();

                    foreach (var item in dados)
                    {
                        var dadosTransmissao = new DatamartDadosTransmissao
                        {
                            Token = token,
                            Endpoint = endpoint
                        };

                        // In incremental mode each service line is its own request, with its own
                        // process record.
                        if (!cargaInicial)
                        {
                            dadosTransmissao.ArquivoJson = JsonConvert.SerializeObject(item, settingsJson);
                            var response = TransmitirObvavex(dadosTransmissao);

                            // The record carries the run's start time, not the time of this
                            // individual send.
                            var rpFabricaModel = _gerFabricasModulo.ParseToProcessofabricaModel(osDados, dataTransmissao, (int)DatamartOperacoesEnum.Servicos, response.IsSuccessful, _marca);
                            _gerFabricasModulo.RegistrarProcessoFabrica(rpFabricaModel);

                            // Logging happens only when ApiIntegradorLog is exactly "S".
                            if (parametros.ApiIntegradorLog == "S")
                            {
                                var descricaoLog = $"Nro OS = {item.NroOS}, Serviço = {item.ServicoId} - {item.Descricao}";
                                // 'D' tags the entry as a single-row send.
                                var dadosLog = ParseServicosToDadoLog(osDados, token, endpoint, response, item, descricaoLog, 'D');
                                RegistrarLog(dadosLog);
                            }
                        }
                        else
                        {
                            // Initial-load mode buffers rows until the batch is complete.
                            listaLote.Add(item);
                            contadorLote++;
                            count++;

                            // Runs on the first row of each batch (row 1, 1001, and so on).
                            if (contadorLote == 1)
                            {
                                dataTransmissao = DateTime.Now;

                                // Same hour-only rule as the parts method. Example: with an end
                                // hour of 7, a batch starting at 06:45 is checkpointed and one
                                // starting at 07:00 is not. A null DtHorarioCargaFim throws at
                                // .Value.
                                if (dataTransmissao.Hour < parametros.DtHorarioCargaFim.Value.Hour)
                                {
                                    // Checkpoints Atualizacao, the date column of whichever UNION
                                    // branch produced the row.
                                    var processoFabricaModel = _gerFabricasModulo.ParseToProcessoFabricaModel(_marca, osDados, item.Atualizacao, (int)DatamartOperacoesEnum.Servicos);
                                    _gerFabricasModulo.AtualizarDataCargaInicial(processoFabricaModel);
                                }
                            }

                            // Flushes on a full batch of 1000 or on the last row of the result.
                            if (count == dados.Count || contadorLote == 1000)
                            {
                                // Sends the buffer as one JSON array using settingsJson.
                                dadosTransmissao.ArquivoJson = JsonConvert.SerializeObject(listaLote, settingsJson);
                                var response = TransmitirObvavex(dadosTransmissao);

                                // Logs each row of the batch against the single shared response,
                                // tagged 'C'.
                                foreach (var item2 in listaLote)
                                {
                                    if (parametros.ApiIntegradorLog == "S")
                                    {
                                        var descricaoLog = $"Nro OS = {item2.NroOS}, Serviço = {item2.ServicoId} - {item2.Descricao} - envio em lote";
                                        var dadosLog = ParseServicosToDadoLog(osDados, token, endpoint, response, item2, descricaoLog, 'C');
                                        RegistrarLog(dadosLog);
                                    }
                                }

                                // Buffer and batch counter are reset, so the next row starts a new
                                // batch.
                                listaLote.Clear();
                                contadorLote = 0;

                                // Marks the initial load as finished only once the last row has
                                // been flushed.
                                if (count == dados.Count)
                                    RegistrarFinalCargaInicial(DatamartOperacoesEnum.Servicos);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The error log entry names the method so it can be told apart from the other
                // operations.
                GravarLogErro(ParseToSisLogModel(Convert.ToInt32(parametros.Empresa), Convert.ToInt32(parametros.Revenda), EnumListaOperacoesIntegracaoDatamartObvavex.Erro, $"TrasmitirServicos - {ex.Message}"));
            }

            // Returned even after an error; the count is the number of rows read.
            return $"StatusDescription: 200 OK,  Retorno: {retorno} Serviços transmitidas com sucesso.";
        }

        /// <summary>
        /// Packages a service line and its response for RegistrarLog. NroOS is parsed with
        /// int.Parse, so null or empty becomes 0 and a non-numeric value throws into the caller's
        /// catch. Json uses default serialization.
        /// </summary>
        private DadosLogObvavexModel ParseServicosToDadoLog(DadosFabricaModel osDados, string token, string endpoint,
            RestSharp.IRestResponse response, ServicoModel item, string descricaoLog, char tipoLog)
        {
            return new DadosLogObvavexModel()
            {
                Empresa = osDados.Empresa,
                Revenda = osDados.Revenda,
                Operacao = DatamartOperacoesEnum.Servicos,
                OperacaoLog = EnumListaOperacoesIntegracaoDatamartObvavex.Servicos,
                Token = token,
                EndPoint = endpoint,
                ResultadoEnvio = response,

                DescricaoLog = descricaoLog,
                CargaInicial = tipoLog,
                Json = JsonConvert.SerializeObject(item),
                NumeroOrdemServico = string.IsNullOrEmpty(item.NroOS) ? 0 : int.Parse(item.NroOS)
            };
        }

        /// <summary>
        /// Builds a UNION of performed service lines (OFI_SERVICO_OS, Situacao 'Aprovado') and
        /// cancelled ones (OFI_SERVICO_CANCELADO_OS, Situacao 'Reprovado'). Each half needs its own
        /// date filter, because a WHERE clause applies to one SELECT only. The cap is applied to
        /// the combined result: OFFSET/FETCH on SQL Server, and an outer SELECT with ROWNUM on
        /// Oracle.
        /// </summary>
        private string ObterQueryServicos(bool cargaInicial, bool possuiDtaCarga)
        {
            var query = "SELECT ";

            // On Oracle the whole UNION is wrapped in an outer SELECT so ROWNUM can cap the
            // combined rows. The matching closing parenthesis is appended at the end of the
            // method.
            if (DbContext.IsOracle())
                query += " ATUALIZACAO,CNPJ,NUMERODN,CHASSI,APONTAMENTO,NROOS,SERVICOID,DESCRICAO,SITUACAO,TMO,VALORPADRAO,DESCONTO FROM (SELECT ";

            // Atualizacao is the service start date. Lines without a start date are excluded, so a
            // line that has not started is never sent.
            query += $@" OSO.DTA_INICIO_SERVICO AS Atualizacao,GER.CNPJ,
			    CHE.NUMERO_DN AS NumeroDN,
			    OFA.CHASSI,
			    OSO.NRO_LANCAMENTO AS Apontamento,
                OOS.NRO_OS NroOS,			    
                OMO.MAODEOBRA AS ServicoId,
			    OMO.DES_MAODEOBRA AS Descricao,
			    'Aprovado' AS Situacao,
			    OSO.QUANTIDADE AS TMO,
			    OSO.VAL_SERVICO AS ValorPadrao,
			    OSO.VAL_DESCONTO AS Desconto
	        FROM OFI_ORDEM_SERVICO OOS
                INNER JOIN GER_REVENDA GER ON (GER.EMPRESA = OOS.EMPRESA AND GER.REVENDA = OOS.REVENDA)
                INNER JOIN OFI_ATENDIMENTO OFA ON (OFA.EMPRESA = OOS.EMPRESA AND OFA.REVENDA = OOS.REVENDA AND OFA.CONTATO = OOS.CONTATO AND OFA.ORIGEM = 'O')
                INNER JOIN OFI_SERVICO_OS OSO ON (OSO.EMPRESA = OOS.EMPRESA AND OSO.REVENDA = OOS.REVENDA AND OSO.CONTATO = OOS.CONTATO AND OSO.NRO_OS = OOS.NRO_OS)
                INNER JOIN OFI_SERVICO SER ON (SER.EMPRESA = OSO.EMPRESA AND SER.SERVICO = OSO.SERVICO)
                INNER JOIN OFI_MAODEOBRA OMO ON (OMO.EMPRESA = SER.EMPRESA AND OMO.MAODEOBRA = SER.MAODEOBRA)
	            LEFT JOIN CHE_PARAMETRO CHE ON (CHE.EMPRESA = OOS.EMPRESA AND CHE.REVENDA = OOS.REVENDA)
            WHERE OOS.EMPRESA = :CodEmpresa AND OOS.REVENDA = :CodRevenda AND OSO.DTA_INICIO_SERVICO IS NOT NULL";

            // The initial-load window for performed lines uses the start date.
            if (cargaInicial)
            {
                if (possuiDtaCarga)
                {
                    query += " AND (OSO.DTA_INICIO_SERVICO BETWEEN :DataCargaInicial AND :DataInicioIntegracao)";
                }
                else
                {
                    query += " AND (OSO.DTA_INICIO_SERVICO < :DataInicioIntegracao)";
                }
            }

            if (!cargaInicial)
                query += " AND(OSO.DTA_INICIO_SERVICO > :DataUltimoMovimento)";

            // UNION rather than UNION ALL drops rows that are identical across both halves.
            // Cancelled lines take ValorPadrao from OSO.VALOR and report Desconto as 0. The cast
            // gives that constant a numeric type for the column shared with the first half.
            query +=
                @" UNION
            SELECT OSO.DTA_CANCELAMENTO Atualizacao, GER.CNPJ,
			    CHE.NUMERO_DN AS NumeroDN,
			    OFA.CHASSI,
			    OSO.NRO_LANCAMENTO AS Apontamento,
                OOS.NRO_OS NroOS,
			    OMO.MAODEOBRA AS ServicoId,
			    OMO.DES_MAODEOBRA AS Descricao,
			    'Reprovado' AS Situacao,
			    OSO.QUANTIDADE AS TMO,
			    OSO.VALOR AS ValorPadrao,
			    cast(0 as numeric(11, 2)) AS Desconto
	        FROM OFI_ORDEM_SERVICO OOS
                INNER JOIN GER_REVENDA GER ON (GER.EMPRESA = OOS.EMPRESA AND GER.REVENDA = OOS.REVENDA)
                INNER JOIN OFI_ATENDIMENTO OFA ON (OFA.EMPRESA = OOS.EMPRESA AND OFA.REVENDA = OOS.REVENDA AND OFA.CONTATO = OOS.CONTATO AND OFA.ORIGEM = 'O')
                INNER JOIN OFI_SERVICO_CANCELADO_OS OSO ON (OSO.EMPRESA = OOS.EMPRESA AND OSO.REVENDA = OOS.REVENDA AND OSO.NRO_OS = OOS.NRO_OS)
                INNER JOIN OFI_SERVICO SER ON (SER.EMPRESA = OSO.EMPRESA AND SER.SERVICO = OSO.SERVICO)
                INNER JOIN OFI_MAODEOBRA OMO ON (OMO.EMPRESA = SER.EMPRESA AND OMO.MAODEOBRA = SER.MAODEOBRA)
	            LEFT JOIN CHE_PARAMETRO CHE ON (CHE.EMPRESA = OOS.EMPRESA AND CHE.REVENDA = OOS.REVENDA)
                WHERE OOS.EMPRESA = :CodEmpresa AND OOS.REVENDA = :CodRevenda AND OSO.DTA_CANCELAMENTO IS NOT NULL";

            // Same window as the first half, applied to the cancellation date.
            if (cargaInicial)
            {
                if (possuiDtaCarga)
                {
                    query += " AND (OSO.DTA_CANCELAMENTO BETWEEN :DataCargaInicial AND :DataInicioIntegracao)";
                }
                else
                {
                    query += " AND (OSO.DTA_CANCELAMENTO < :DataInicioIntegracao)";
                }
            }

            if (!cargaInicial)
                query += " AND  (OSO.DTA_CANCELAMENTO > :DataUltimoMovimento)";

            if (DbContext.IsSqlServer())
            {
                // SQL Server orders the combined rows by Atualizacao and returns at most
                // parametros.IntervaloExecucaoService of them. With a value of 500, at most 500
                // rows come back per run and the rest wait for later runs.
                query += $"ORDER BY Atualizacao ASC OFFSET 0 ROWS FETCH NEXT {parametros.IntervaloExecucaoService} ROWS ONLY";
            }
            else
            {
                // Oracle closes the outer SELECT and caps it with ROWNUM; no ORDER BY is added on
                // this path.
                query += $" ) WHERE ROWNUM <= {parametros.IntervaloExecucaoService}";
            }

            return query;
        }

        /// <summary>
        /// Sends service-order headers to sta_os. It follows the same incremental versus
        /// initial-load pattern as the other Transmit methods, checkpointing each batch's first
        /// Atualizacao (the last-change date). Incremental rows are found when any of three dates
        /// reaches the last movement date.
        /// </summary>
        public string TrasmitirOrdemServico(DadosFabricaModel osDados)
        {
            // Holds the fetched row count for the returned text; it stays 0 if the method fails
            // before the fetch.
            var result = 0;

            try
            {
                // A disabled operation throws a 412 exception, which the method's own catch logs.
                if (!ValidaIntegracao(DatamartOperacoesEnum.OrdemServico))
                    throw new BeltaroException("Integração para Ordem de Serviço não habilitada", null,
                        (int)System.Net.HttpStatusCode.PreconditionFailed);

                // Plays the role that dataTransmissao plays in the other methods: the run's start
                // time for process records, refreshed per batch during an initial load.
                var dtInicio = DateTime.Now;
                // A single token serves every request and log entry of the run.
                var _token = getToken();
                var _endpoint = "sta_os";
                DateTime? dtaCargaInicial = null;
                var dataCargaInicioIntegracao = DateTime.Now.AddDays(-1000);
                // Settings for OrdemServico under the current brand; a null result leaves both
                // dates to the fallback path.
                var integradorFabrica = _gerFabricasModulo.ObterDadosOperacaoFabrica(_marca, DatamartOperacoesEnum.OrdemServico);
                // The run's mode is fixed here.
                var cargaInicial = HorarioAgendadoCargaInicial(_marca, DatamartOperacoesEnum.OrdemServico);

                if (cargaInicial)
                {
                    dtaCargaInicial = integradorFabrica?.DtaCargaInicial;
                    // Falls back to ObterDataCargaInicial, whose OrdemServico query returns
                    // last-change dates in ascending order.
                    dataCargaInicioIntegracao = integradorFabrica?.DtaInicioIntegracao ?? ObterDataCargaInicial(osDados, DatamartOperacoesEnum.OrdemServico);
                }

                // The flags passed here must agree with ObterDados, which binds :DataCargaInicial
                // only when dtaCargaInicial has a value.
                var query = ObterQueryOrdemServico(cargaInicial, dtaCargaInicial.HasValue);
                // Maps the result columns into OrdemServicoModel.
                var dados = ObterDados<OrdemServicoModel>(DatamartOperacoesEnum.OrdemServico, query, osDados, dtaCargaInicial, dataCargaInicioIntegracao, cargaInicial);

                // Nothing is sent or flagged when the query returns no rows.
                if (dados.Any())
                {
                    result = dados.Count;

                    // countLote tracks the open batch, and count tracks progress through the whole
                    // result.
                    var countLote = 0;
                    var count = 0;

                    List<OrdemServicoModel> lista = new List<OrdemServicoModel>();

                    foreach (var item in dados)
                    {
                        // Rebuilt for every row; only the one on a flushing row is sent in batch
                        // mode.
                        var dadosTransmissao = new DatamartDadosTransmissao
                        {
                            Token = _token,
                            Endpoint = _endpoint
                        };

                        // Incremental mode sends each service order on its own.
                        if (!cargaInicial)
                        {
                            dadosTransmissao.ArquivoJson = JsonConvert.SerializeObject(item, settingsJson);
                            var response = TransmitirObvavex(dadosTransmissao);

                            // One process record per send, carrying dtInicio and the success flag.
                            var rpFabricaModel = _gerFabricasModulo.ParseToProcessofabricaModel(osDados, dtInicio, (int)DatamartOperacoesEnum.OrdemServico, response.IsSuccessful, _marca);
                            _gerFabricasModulo.RegistrarProcessoFabrica(rpFabricaModel);

                            if (parametros.ApiIntegradorLog == "S")
                            {
                                // Reclamacao is the comma-joined complaint list built in the SQL.
                                var descricaoLog = $"Nro OS = {item.NroOrdemServico}, Reclamação = {item.Reclamacao}";
                                // 'D' tags a single-row send.
                                var dadosLog = ParseOServicoToDadoLog(osDados, _token, _endpoint, response, item, descricaoLog, 'D');
                                RegistrarLog(dadosLog);
                            }
                        }
                        else
                        {
                            // Initial-load mode buffers the service orders.
                            lista.Add(item);
                            countLote++;
                            count++;

                            // Runs on the first row of each batch.
                            if (countLote == 1)
                            {
                                dtInicio = DateTime.Now;

                                // Checkpoints only while the current hour is below the end hour;
                                // for example, with an end hour of 5, a batch at 04:59 is
                                // checkpointed and one at 05:00 is not.
                                if (dtInicio.Hour < parametros.DtHorarioCargaFim.Value.Hour)
                                {
                                    // The checkpoint is the row's Atualizacao, taken from
                                    // DTA_ULTIMA_ALTERACAO.
                                    var processoFabricaModel = _gerFabricasModulo.ParseToProcessoFabricaModel(_marca, osDados, item.Atualizacao, (int)DatamartOperacoesEnum.OrdemServico);
                                    _gerFabricasModulo.AtualizarDataCargaInicial(processoFabricaModel);
                                }
                            }

                            // Flushes at 1000 buffered rows or at the last row; 1200 rows give
                            // arrays of 1000 and 200.
                            if (count == dados.Count || countLote == 1000)
                            {
                                dadosTransmissao.ArquivoJson = JsonConvert.SerializeObject(lista, settingsJson);
                                // One request carries the whole array.
                                var response = TransmitirObvavex(dadosTransmissao);

                                foreach (var item2 in lista)
                                {
                                    if (parametros.ApiIntegradorLog == "S")
                                    {
                                        var descricaoLog = $"Nro OS = {item2.NroOrdemServico}, Reclamação = {item2.Reclamacao} - envio em lote";
                                        // Each service order in the batch is logged with the
                                        // shared response and tag 'C'.
                                        var dadosLog = ParseOServicoToDadoLog(osDados, _token, _endpoint, response, item2, descricaoLog, 'C');
                                        RegistrarLog(dadosLog);
                                    }
                                }

                                // Resets so the next row opens a new batch.
                                lista.Clear();
                                countLote = 0;

                                // The final flag is written only after the last flush succeeds
                                // without an exception.
                                if (count == dados.Count)
                                    RegistrarFinalCargaInicial(DatamartOperacoesEnum.OrdemServico);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs the failure under the branch held in parametros; control then continues to
                // the return.
                GravarLogErro(ParseToSisLogModel(Convert.ToInt32(parametros.Empresa), Convert.ToInt32(parametros.Revenda), EnumListaOperacoesIntegracaoDatamartObvavex.Erro, $"TrasmitirOrdemServico - {ex.Message}"));
            }

            // Returns the fetched-row count in the same text format as the other methods, whether
            // or not an error occurred.
            return $"StatusDescription: 200 OK,  Retorno: {result} Serviços transmitidas com sucesso.";
        }

        /// <summary>
        /// Packages a service-order row for RegistrarLog. NroOrdemServico is assigned as it is,
        /// with no parsing step, unlike the helpers that convert a string NroOS.
        /// </summary>
        private DadosLogObvavexModel ParseOServicoToDadoLog(DadosFabricaModel osDados, string token, string endpoint, RestSharp.IRestResponse response, OrdemServicoModel item, string descricaoLog, char tipoLog)
        {
            return new DadosLogObvavexModel()
            {
                Empresa = osDados.Empresa,
                Revenda = osDados.Revenda,
                Operacao = DatamartOperacoesEnum.OrdemServico,
                OperacaoLog = EnumListaOperacoesIntegracaoDatamartObvavex.OrdemServico,
                Token = token,
                EndPoint = endpoint,
                ResultadoEnvio = response,

                DescricaoLog = descricaoLog,
                CargaInicial = tipoLog,
                Json = JsonConvert.SerializeObject(item),
                NumeroOrdemServico = item.NroOrdemServico
            };
        }

        /// <summary>
        /// Builds the service-order query with owner, driver, consultant, totals and last-print
        /// data. As with the other builders, the two flags choose between the BETWEEN window, the
        /// single upper bound and the incremental filter. The cap is placed after SELECT on SQL
        /// Server or appended to WHERE on Oracle.
        /// </summary>
        private string ObterQueryOrdemServico(bool cargaInicial, bool possuiDtaCarga)
        {
            // Concatenation operator for the phone columns: '||' on Oracle, '+' otherwise.
            // Example: DDD 12 and number 3456 become the text 123456 either way.
            var left = DbContext.IsOracle() ? "||" : "+";
            // Cap fragment from the base class, used at either end of the query depending on the
            // engine.
            var limiteRegistros = limitarBuscaSQL();

            var query = DbContext.IsSqlServer()
                ? $"SELECT {limiteRegistros}"
                : $"SELECT ";

            // CNPJ and MODELO come from correlated subqueries evaluated per row. IMOBILIZADO is
            // 'S' and SITUACAO is 'PENDENTE' whenever the pending-parts count is above 0, which
            // overrides the SITUACAO_OS codes; codes other than 0, 1, 7 and 9 give NULL. PAGAMENTO
            // is 'GARANTIA' when OPA.FAB_GARANTIA equals the billing client, otherwise 'CLIENTE'.
            query +=
                @"	PAR.NUMERO_DN   NumeroDN,OFS.DTA_ULTIMA_ALTERACAO As Atualizacao, (SELECT CNPJ FROM GER_REVENDA REV WHERE REV.EMPRESA = OFS.EMPRESA AND REV.REVENDA = OFS.REVENDA) CNPJ,
		                        OA.CHASSI CHASSI,OA.PLACA PLACA,(SELECT DES_MODELO FROM VEI_MODELO VM WHERE VM.EMPRESA = OA.EMPRESA AND VM.MODELO  = OA.MODELO) MODELO,
		                        COALESCE(OA.KILOMETRAGEM,0)  KILOMETRAGEM, CASE WHEN OPP.QTD_ITENS_PENDENTES > 0 THEN 'S' ELSE 'N' END IMOBILIZADO,COALESCE(OOR.NRO_ORCAMENTO,0) ORCAMENTO,  
                                OFS.NRO_OS NroOrdemServico,OFS.CATEGORIA_OS TipoOrdemServico,OCO.DES_CATEGORIA NomeOS, CASE WHEN OPP.QTD_ITENS_PENDENTES > 0 THEN 'PENDENTE' 
			                    WHEN OFS.SITUACAO_OS = 0 THEN 'ABERTO' WHEN OFS.SITUACAO_OS = 1 THEN 'ANDAMENTO' WHEN OFS.SITUACAO_OS = 7 THEN 'CANCELADA'                                                                          
                                WHEN OFS.SITUACAO_OS = 9 THEN 'FATURADA' ELSE NULL END SITUACAO, CASE WHEN OPA.FAB_GARANTIA  = OA.CLIENTE_FATURAMENTO THEN 'GARANTIA' ELSE 'CLIENTE' END PAGAMENTO, ";

            // The complaint list is aggregated with engine-specific functions. Oracle uses
            // LISTAGG, ordered alphabetically; the other engine uses string_agg with no order
            // given here. Both join the DES_SOLICITACAO values with ', '.
            if (DbContext.IsOracle())
            {
                query += @" (SELECT LISTAGG(DES_SOLICITACAO, ', ') WITHIN GROUP (ORDER BY DES_SOLICITACAO) FROM OFI_SOLICITACAO OS WHERE OS.EMPRESA = OFS.EMPRESA AND OS.REVENDA = OFS.REVENDA 
                                AND OS.CONTATO = OFS.CONTATO GROUP BY OS.EMPRESA, OS.REVENDA, OS.CONTATO) RECLAMACAO, ";
            }
            else
            {
                query += @" (SELECT string_agg(DES_SOLICITACAO, ', ') AS RECLAMACAO FROM OFI_SOLICITACAO OS WHERE OS.EMPRESA = OFS.EMPRESA AND OS.REVENDA = OFS.REVENDA 
                                AND OS.CONTATO = OFS.CONTATO GROUP BY OS.EMPRESA, OS.REVENDA, OS.CONTATO) RECLAMACAO, ";
            }

            // Owner data (PROP) comes from the current owner record matched by chassis and billing
            // client. Driver fields (COND) fall back one by one to the owner's through COALESCE.
            // Addresses use the _COBRANCA columns when ENDERECO_MALA is 2, otherwise _ENTREGA.
            // Documents add CGC and CPF after turning NULL into 0, so whichever one exists becomes
            // text. Parts and services totals sum unit times quantity minus discount per OS; for
            // example, 3×10−5 plus 1×4 gives 29. Impressao is the date of the print row with the
            // highest ID.
            query += $@" OFS.DTA_EMISSAO ABERTURA,OA.DTA_PREVISTA PREVISAO,OFS.DTA_ENCERRAMENTO ENCERRAMENTO,OIO.DATA Impressao,VND.CPF AS Consultor,VND.NOME AS NomeConsultor,PROP.CLIENTE_DOC DocCliente
	                    ,PROP.CLIENTE_NM NomeCliente,PROP.CLIENTE_CEP CEPCliente,PROP.CLIENTE_UF UFCliente,PROP.CLIENTE_CIDADE CidadeCliente,PROP.CLIENTE_END EnderecoCliente
                        ,PROP.CLIENTE_BAIRRO BairroCliente
                        ,PROP.Telefone AS TelefoneCliente
	                    ,PROP.Celular AS CelularCliente
                        ,PROP.E_MAIL_CASA EmailCliente
                        ,COALESCE (COND.CONDUTOR_DOC, PROP.CLIENTE_DOC) DocCondutor,COALESCE (COND.CONDUTOR_NM, PROP.CLIENTE_NM) NomeCondutor ,COALESCE (COND.CONDUTOR_CEP, PROP.CLIENTE_CEP) CepCondutor
	                    ,COALESCE (COND.CONDUTOR_UF, PROP.CLIENTE_UF) UFCondutor ,COALESCE (COND.CONDUTOR_CIDADE, PROP.CLIENTE_CIDADE) CidadeCondutor,COALESCE (COND.CONDUTOR_END
                        ,PROP.CLIENTE_END) EnderecoCondutor,COALESCE (COND.CONDUTOR_BAIRRO, PROP.CLIENTE_BAIRRO) BairroCondutor
                        ,COALESCE (COND.TELEFONE, PROP.TELEFONE) TelefoneCondutor
	                    ,COALESCE (COND.CELULAR, PROP.CELULAR) CelularCondutor
                        ,COALESCE (COND.E_MAIL_CASA, PROP.E_MAIL_CASA) EmailCondutor,OPO.VALOR_PECAS ValorPecas,OSO.VALOR_SERVICOS ValorServicos
                        FROM OFI_ORDEM_SERVICO OFS
	                        INNER JOIN OFI_ATENDIMENTO OA ON (OA.EMPRESA = OFS.EMPRESA AND OA.REVENDA = OFS.REVENDA AND OA.CONTATO = OFS.CONTATO)
	                        INNER JOIN OFI_CATEGORIA_OS OCO ON (OCO.EMPRESA = OFS.EMPRESA AND OCO.REVENDA = OFS.REVENDA AND OCO.CATEGORIA_OS = OFS.CATEGORIA_OS)
	                        INNER JOIN OFI_PARAMETRO OPA ON (OPA.EMPRESA = OFS.EMPRESA AND OPA.REVENDA = OFS.REVENDA)
	                        INNER JOIN CHE_PARAMETRO PAR ON (PAR.EMPRESA = OFS.EMPRESA AND PAR.REVENDA = OFS.REVENDA)
	                        INNER JOIN GER_REVENDA REV ON (REV.EMPRESA = OFS.EMPRESA AND REV.REVENDA = OFS.REVENDA)
	                        LEFT OUTER JOIN (SELECT EMPRESA,REVENDA,CONTATO,NRO_ORCAMENTO FROM OFI_ORCAMENTO WHERE SITUACAO <> 8) OOR 
		                        ON (OFS.EMPRESA = OOR.EMPRESA AND OFS.REVENDA = OOR.REVENDA AND OFS.CONTATO = OOR.CONTATO)
	                        LEFT OUTER JOIN (SELECT EMPRESA,REVENDA,CONTATO,COUNT(ITEM_ESTOQUE) QTD_ITENS_PENDENTES FROM OFI_PECA_PENDENTE 
		                        WHERE TIPO_PROVIDENCIA <= 7 GROUP BY EMPRESA,REVENDA,CONTATO) OPP 
			                        ON (OFS.EMPRESA = OPP.EMPRESA AND OFS.REVENDA = OPP.REVENDA AND OFS.CONTATO = OPP.CONTATO)
	                        LEFT OUTER JOIN (SELECT EMPRESA,REVENDA,NRO_OS,sum((VAL_UNITARIO * QUANTIDADE) - COALESCE(VAL_DESCONTO, 0)) VALOR_PECAS
		                        FROM OFI_PECA_OS GROUP BY EMPRESA ,REVENDA,NRO_OS) OPO 
			                        ON (OFS.EMPRESA = OPO.EMPRESA AND OFS.REVENDA = OPO.REVENDA AND OFS.NRO_OS = OPO.NRO_OS)
	                        LEFT OUTER JOIN (SELECT EMPRESA,REVENDA,NRO_OS,sum((VAL_SERVICO * QUANTIDADE) - COALESCE(VAL_DESCONTO, 0)) VALOR_SERVICOS
		                        FROM OFI_SERVICO_OS GROUP BY EMPRESA,REVENDA,NRO_OS) OSO 
			                        ON (OFS.EMPRESA = OSO.EMPRESA AND OFS.REVENDA = OSO.REVENDA AND OFS.NRO_OS = OSO.NRO_OS)
	                        LEFT OUTER JOIN FAT_VENDEDOR VND ON (VND.EMPRESA = OA.EMPRESA AND VND.REVENDA = OA.REVENDA AND VND.VENDEDOR = OA.VENDEDOR)
	                        LEFT OUTER JOIN (
		                        SELECT OAT.CHASSI, FTC.CLIENTE, OAT.EMPRESA, OAT.REVENDA, OAT.CONTATO, FTC.NOME CONDUTOR_NM,
			                        CASE WHEN FTC.ENDERECO_MALA = 2 THEN FTC.CEP_COBRANCA ELSE FTC.CEP_ENTREGA END CONDUTOR_CEP
			                        ,CASE WHEN FTC.ENDERECO_MALA = 2 THEN FTC.UF_COBRANCA ELSE FTC.UF_ENTREGA END CONDUTOR_UF
			                        ,CASE WHEN FTC.ENDERECO_MALA = 2 THEN FTC.MUNICIPIO_COBRANCA ELSE FTC.MUNICIPIO_ENTREGA END CONDUTOR_CIDADE
			                        ,CASE WHEN FTC.ENDERECO_MALA = 2 THEN FTC.LOGRADOURO_COBRANCA ELSE FTC.LOGRADOURO_ENTREGA END CONDUTOR_END
			                        ,CASE WHEN FTC.ENDERECO_MALA = 2 THEN FTC.BAIRRO_COBRANCA ELSE FTC.BAIRRO_ENTREGA END CONDUTOR_BAIRRO
			                        ,0 CONDUTOR_RES 
                                    ,cast(FTC.DDD_TELEFONE AS varchar(3)) {left} cast(FTC.TELEFONE as varchar(10)) TELEFONE
			                        ,cast(FTC.DDD_CELULAR AS varchar(3)) {left} cast(FTC.CELULAR as varchar(10)) CELULAR
                                    ,FTC.E_MAIL_CASA E_MAIL_CASA
			                        ,CAST(COALESCE(CAST(FPJ.CGC AS NUMERIC(14)), 0) + COALESCE(FPF.CPF, 0) AS VARCHAR(18)) CONDUTOR_DOC
			                        FROM FAT_CLIENTE FTC
				                        INNER JOIN OFI_ATENDIMENTO OAT ON (FTC.CLIENTE = OAT.CLIENTE_CONDUTOR)
				                        LEFT OUTER JOIN FAT_PESSOA_FISICA FPF ON (FTC.CLIENTE = FPF.CLIENTE)
				                        LEFT OUTER JOIN FAT_PESSOA_JURIDICA FPJ ON (FTC.CLIENTE = FPJ.CLIENTE)
			                        WHERE FTC.CLIENTE = OAT.CLIENTE_CONDUTOR) COND ON (OA.CHASSI = COND.CHASSI AND COND.EMPRESA = OA.EMPRESA AND COND.REVENDA = OA.REVENDA AND COND.CONTATO = OA.CONTATO)
	                        LEFT OUTER JOIN (SELECT OFP.CHASSI,FCL.CLIENTE,FCL.NOME CLIENTE_NM,CASE WHEN FCL.ENDERECO_MALA = 2
				                        THEN FCL.CEP_COBRANCA ELSE FCL.CEP_ENTREGA END CLIENTE_CEP
		                        ,CASE WHEN FCL.ENDERECO_MALA = 2 THEN FCL.UF_COBRANCA ELSE FCL.UF_ENTREGA END CLIENTE_UF
		                        ,CASE WHEN FCL.ENDERECO_MALA = 2 THEN FCL.MUNICIPIO_COBRANCA ELSE FCL.MUNICIPIO_ENTREGA END CLIENTE_CIDADE
		                        ,CASE WHEN FCL.ENDERECO_MALA = 2 THEN FCL.LOGRADOURO_COBRANCA ELSE FCL.LOGRADOURO_ENTREGA END CLIENTE_END
		                        ,CASE WHEN FCL.ENDERECO_MALA = 2 THEN FCL.BAIRRO_COBRANCA ELSE FCL.BAIRRO_ENTREGA END CLIENTE_BAIRRO
		                        ,0 CLIENTE_RES
                                ,cast(FCL.DDD_TELEFONE AS varchar(3)) {left} cast(FCL.TELEFONE AS varchar(10)) TELEFONE
		                        ,cast(FCL.DDD_CELULAR AS varchar(3)) {left} cast(FCL.CELULAR as varchar(10)) CELULAR
                                ,FCL.E_MAIL_CASA
		                        ,CAST(COALESCE(CAST(FPJ.CGC AS NUMERIC(14)), 0) + COALESCE(FPF.CPF, 0) AS VARCHAR(18)) CLIENTE_DOC
		                        FROM OFI_FICHA_PROPRIETARIO OFP INNER JOIN FAT_CLIENTE FCL ON (FCL.CLIENTE = OFP.CLIENTE)
		                        LEFT OUTER JOIN FAT_PESSOA_FISICA FPF ON (FCL.CLIENTE = FPF.CLIENTE)
		                        LEFT OUTER JOIN FAT_PESSOA_JURIDICA FPJ ON (FCL.CLIENTE = FPJ.CLIENTE)
			                        WHERE OFP.PROPRIETARIO_ATUAL = 'S') PROP ON (OA.CHASSI = PROP.CHASSI) AND (OA.CLIENTE_FATURAMENTO = PROP.CLIENTE)
	                        LEFT OUTER JOIN (select EMPRESA, REVENDA, NRO_OS, DATA FROM OFI_IMPRESSOES_OS oio1 
						                        WHERE OIO1.ID = (SELECT MAX(ID)
                                                FROM OFI_IMPRESSOES_OS oio2
                                                WHERE OIO2.EMPRESA = OIO1.EMPRESA AND OIO2.REVENDA = OIO1.REVENDA AND OIO2.NRO_OS  = OIO1.NRO_OS GROUP BY  OIO2.EMPRESA, OIO2.REVENDA, OIO2.NRO_OS)) OIO 
							                        ON (OFS.EMPRESA = OIO.EMPRESA AND OFS.REVENDA = OIO.REVENDA AND OFS.NRO_OS = OIO.NRO_OS)
                        WHERE OFS.EMPRESA = :CodEmpresa AND OFS.REVENDA = :CodRevenda 	";

            if (cargaInicial)
            {
                // With a start date, an OS qualifies when its closing, issue or last-change date
                // falls in the window, both ends included.
                if (possuiDtaCarga)
                {
                    query +=
                        @" AND((OFS.DTA_ENCERRAMENTO BETWEEN :DataCargaInicial AND :DataInicioIntegracao) 
                                     OR(OFS.DTA_EMISSAO BETWEEN :DataCargaInicial AND :DataInicioIntegracao) 
                                     OR(OFS.DTA_ULTIMA_ALTERACAO BETWEEN :DataCargaInicial AND :DataInicioIntegracao))";
                }
                else
                {
                    // Without a start date, an OS qualifies when any of the three dates is after
                    // :DataInicioIntegracao.
                    query +=
                        @" AND ((OFS.DTA_ENCERRAMENTO > :DataInicioIntegracao) 
                                    OR (OFS.DTA_EMISSAO > :DataInicioIntegracao) 
                                    OR (OFS.DTA_ULTIMA_ALTERACAO > :DataInicioIntegracao))";
                }
            }

            if (!cargaInicial)
            {
                // Incremental filter: >= means an OS whose date equals the last movement date is
                // selected again. Any one of the three dates is enough.
                query +=
                    @" AND ((OFS.DTA_ENCERRAMENTO >= :DataUltimoMovimento) 
                                OR (OFS.DTA_EMISSAO >= :DataUltimoMovimento) 
                                OR (OFS.DTA_ULTIMA_ALTERACAO >= :DataUltimoMovimento))";
            }

            // Oracle appends the cap here. This query adds no ORDER BY, so batch order and the
            // first-row checkpoint follow whatever order the database returns.
            if (DbContext.IsOracle())
                query += $" and {limiteRegistros}";

            return query;
        }

        /// <summary>
        /// Sends the parts-stock snapshot to sta_estpcs, with one row per stock item changed in the
        /// window or since the last movement. The batching, checkpoint and final-flag flow matches
        /// TrasmitirOSPecas, with the last-change date as the checkpoint value.
        /// </summary>
        public string TransmitirEstoquePecas(DadosFabricaModel osDados)
        {
            // The number of stock rows fetched; it is reported even if a send later fails.
            var retorno = 0;
            try
            {
                // Disabled integration throws 412 into this method's catch.
                if (!ValidaIntegracao(DatamartOperacoesEnum.EstoquePecas))
                    throw new BeltaroException("Integração Estoque de Peças não habilitada", null,
                        (int)System.Net.HttpStatusCode.PreconditionFailed);

                // The run start used for process records, and per batch for the hour check.
                var dataTransmissao = DateTime.Now;
                var token = getToken();
                // Stock endpoint name used for sending and in the logged URL.
                var endpoint = "sta_estpcs";

                DateTime? dtaCargaInicial = null;
                var dataCargaInicioIntegracao = DateTime.Now.AddDays(-1000);
                // A null result means no configured window dates for EstoquePecas.
                var integradorFabrica = _gerFabricasModulo.ObterDadosOperacaoFabrica(_marca, DatamartOperacoesEnum.EstoquePecas);
                // Stock runs are initial loads only inside the scheduled window and before the
                // flag is set.
                var cargaInicial = HorarioAgendadoCargaInicial(_marca, DatamartOperacoesEnum.EstoquePecas);

                if (cargaInicial)
                {
                    dtaCargaInicial = integradorFabrica?.DtaCargaInicial;
                    // Upper bound from the configuration, otherwise from the oldest last-change
                    // date found by ObterDataCargaInicial.
                    dataCargaInicioIntegracao = integradorFabrica?.DtaInicioIntegracao ?? ObterDataCargaInicial(osDados, DatamartOperacoesEnum.EstoquePecas);
                }
                var query = ObterQueryEstoquePecas(cargaInicial, dtaCargaInicial.HasValue);
                // ObterDados chooses the parameter set that matches the query built just above.
                var dados = ObterDados<EstoquePecasModel>(DatamartOperacoesEnum.EstoquePecas, query, osDados, dtaCargaInicial, dataCargaInicioIntegracao, cargaInicial);

                // Nothing happens for an empty stock result, and the initial-load flag stays
                // unset.
                if (dados.Any())
                {
                    retorno = dados.Count;
                    var contadorLote = 0;
                    var count = 0;

                    var listaLote = new List<EstoquePecasModel>();

                    foreach (var item in dados)
                    {
                        var dadosTransmissao = new DatamartDadosTransmissao
                        {
                            Token = token,
                            Endpoint = endpoint
                        };

                        // In incremental mode, every changed stock item is its own request.
                        if (!cargaInicial)
                        {
                            dadosTransmissao.ArquivoJson = JsonConvert.SerializeObject(item, settingsJson);
                            var response = TransmitirObvavex(dadosTransmissao);

                            // Records the outcome of each single send under EstoquePecas.
                            var rpFabricaModel = _gerFabricasModulo.ParseToProcessofabricaModel(osDados, dataTransmissao, (int)DatamartOperacoesEnum.EstoquePecas, response.IsSuccessful, _marca);
                            _gerFabricasModulo.RegistrarProcessoFabrica(rpFabricaModel);

                            if (parametros.ApiIntegradorLog == "S")
                            {
                                // Stock rows have no OS, so the description names the product and
                                // its quantity.
                                var descricaoLog = $"Produto = {item.ProdutoNm}, Quantidade = {item.Quantidade}";
                                var dadosLog = ParseEstoquePecasToDadoLog(osDados, token, endpoint, response, item, descricaoLog, 'D');
                                RegistrarLog(dadosLog);
                            }
                        }
                        else
                        {
                            // Initial-load buffering of stock rows.
                            listaLote.Add(item);
                            contadorLote++;
                            count++;

                            // First row of a batch: the hour check and the checkpoint happen here.
                            if (contadorLote == 1)
                            {
                                dataTransmissao = DateTime.Now;

                                // Compares hours only, against DtHorarioCargaFim, which must not
                                // be null.
                                if (dataTransmissao.Hour < parametros.DtHorarioCargaFim.Value.Hour)
                                {
                                    // The checkpoint is the item's DTA_ULTIMA_ALTERACAO, the
                                    // oldest in the batch given the query's ascending order.
                                    var processoFabricaModel = _gerFabricasModulo.ParseToProcessoFabricaModel(_marca, osDados, item.Atualizacao, (int)DatamartOperacoesEnum.EstoquePecas);
                                    _gerFabricasModulo.AtualizarDataCargaInicial(processoFabricaModel);
                                }
                            }

                            // Flush rule: 1000 rows or the end of the result.
                            if (count == dados.Count || contadorLote == 1000)
                            {
                                // The batch payload is a JSON array using settingsJson.
                                dadosTransmissao.ArquivoJson = JsonConvert.SerializeObject(listaLote, settingsJson);
                                var response = TransmitirObvavex(dadosTransmissao);

                                foreach (var item2 in listaLote)
                                {
                                    if (parametros.ApiIntegradorLog == "S")
                                    {
                                        var descricaoLog = $"Produto = {item2.ProdutoNm}, Quantidade = {item2.Quantidade} - envio em lote";
                                        // Every item in the batch is logged with the batch's
                                        // response and tag 'C'.
                                        var dadosLog = ParseEstoquePecasToDadoLog(osDados, token, endpoint, response, item2, descricaoLog, 'C');
                                        RegistrarLog(dadosLog);
                                    }
                                }

                                // Buffer and counter are reset for the next batch.
                                listaLote.Clear();
                                contadorLote = 0;

                                // Reached without an exception only when the whole stock result
                                // was sent, which flags the initial load as done.
                                if (count == dados.Count)
                                    RegistrarFinalCargaInicial(DatamartOperacoesEnum.EstoquePecas);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Error logged with the method name as a prefix.
                GravarLogErro(ParseToSisLogModel(Convert.ToInt32(parametros.Empresa), Convert.ToInt32(parametros.Revenda), EnumListaOperacoesIntegracaoDatamartObvavex.Erro, $"TransmitirEstoquePecas - {ex.Message}"));
            }

            // The fetched count is returned even when an error was logged.
            return $"StatusDescription: 200 OK,  Retorno: {retorno} Estoque de Peças transmitidas com sucesso.";
        }

        /// <summary>
        /// Packages a stock row for RegistrarLog. Stock has no service order, so NumeroOrdemServico
        /// is fixed at 0 and no parsing can fail.
        /// </summary>
        private DadosLogObvavexModel ParseEstoquePecasToDadoLog(DadosFabricaModel osDados, string token, string endpoint, RestSharp.IRestResponse response, EstoquePecasModel item, string descricaoLog, char tipoLog)
        {
            return new DadosLogObvavexModel()
            {
                Empresa = osDados.Empresa,
                Revenda = osDados.Revenda,
                Operacao = DatamartOperacoesEnum.EstoquePecas,
                OperacaoLog = EnumListaOperacoesIntegracaoDatamartObvavex.EstoquePecas,
                Token = token,
                EndPoint = endpoint,
                ResultadoEnvio = response,

                DescricaoLog = descricaoLog,
                CargaInicial = tipoLog,
                Json = JsonConvert.SerializeObject(item),
                NumeroOrdemServico = 0
            };
        }

        /// <summary>
        /// Builds the stock query from ITC_ITEM_ESTOQUE, filtered by last-change date. The inner
        /// join to CHE_PARAMETRO means a branch without that record returns no rows.
        /// </summary>
        private string ObterQueryEstoquePecas(bool cargaInicial, bool possuiDtaCarga)
        {
            var limiteRegistros = limitarBuscaSQL();

            var query = DbContext.IsSqlServer()
                ? $"SELECT {limiteRegistros}"
                : $"SELECT ";

            // One row per stock item. CNPJ is looked up per row by a subquery, and CurvaVendas,
            // Quantidade, CustoContabil and ValorVenda come straight from the item.
            query += $@" PAR.NUMERO_DN NumeroDN
                        ,IIE.DTA_ULTIMA_ALTERACAO AS Atualizacao
                        ,(SELECT CNPJ FROM GER_REVENDA REV WHERE REV.EMPRESA = IIE.EMPRESA AND REV.REVENDA = IIE.REVENDA) CNPJ
	                    ,IIE.ITEM_ESTOQUE_PUB ProdutoId,IIE.DES_ITEM_ESTOQUE ProdutoNm,IIE.CLASS_ABC CurvaVendas
                        ,IIE.QTD_CONTABIL Quantidade
	                    ,IIE.VAL_ESTOQUE CustoContabil
                        ,IIE.PRECO_PUBLICO_ATUAL ValorVenda
                     FROM ITC_ITEM_ESTOQUE  IIE 
                        INNER JOIN CHE_PARAMETRO PAR ON (PAR.EMPRESA = IIE.EMPRESA AND PAR.REVENDA = IIE.REVENDA)
                     WHERE IIE.EMPRESA = :CodEmpresa AND IIE.REVENDA = :CodRevenda ";

            if (cargaInicial)
            {
                if (possuiDtaCarga)
                {
                    // Initial-load window on the last-change date, both ends included.
                    query += " AND (IIE.DTA_ULTIMA_ALTERACAO BETWEEN :DataCargaInicial AND :DataInicioIntegracao)";
                }
                else
                {
                    // With no lower bound, every item changed before the integration start date
                    // qualifies.
                    query += " AND (IIE.DTA_ULTIMA_ALTERACAO < :DataInicioIntegracao)";
                }
            }

            if (!cargaInicial)
                query += " AND (IIE.DTA_ULTIMA_ALTERACAO >= :DataUltimoMovimento)";

            // Oracle receives the cap as a WHERE condition.
            if (DbContext.IsOracle())
                query += $" and {limiteRegistros}";

            // Ascending last-change order, so the checkpoint row is each batch's oldest.
            query += " ORDER BY IIE.DTA_ULTIMA_ALTERACAO ASC";
            return query;
        }

        /// <summary>
        /// Sends finished labor time entries (sta_aptm), one row per entry tied to an OS. The send
        /// logic matches TrasmitirOSPecas. The checkpoint value is the entry's start date, while
        /// the query's window is applied to its end date.
        /// </summary>
        public string TrasmitirOSApontamentos(DadosFabricaModel osDados)
        {
            // Counts fetched entries for the returned text.
            var retorno = 0;
            try
            {
                // Throws a 412 exception when disabled; the catch logs it.
                if (!ValidaIntegracao(DatamartOperacoesEnum.OSApontamentos))
                    throw new BeltaroException("Integração para Apontamentos de Ordem Serviços não habilitada", null,
                        (int)System.Net.HttpStatusCode.PreconditionFailed);

                // Null unless a configured start date exists during an initial load.
                DateTime? dtaCargaInicial = null;
                // Replaced during an initial load and unused otherwise.
                var dataCargaInicioIntegracao = DateTime.Now.AddDays(-1000);
                var dataTransmissao = DateTime.Now;
                // One token for the whole run.
                var token = getToken();
                var endpoint = "sta_aptm";

                // Settings lookup for OSApontamentos; it may return null.
                var integradorFabrica = _gerFabricasModulo.ObterDadosOperacaoFabrica(_marca, DatamartOperacoesEnum.OSApontamentos);
                // Mode decided once per run.
                var cargaInicial = HorarioAgendadoCargaInicial(_marca, DatamartOperacoesEnum.OSApontamentos);

                if (cargaInicial)
                {
                    dtaCargaInicial = integradorFabrica?.DtaCargaInicial;
                    // Upper bound from configuration, or from the first start date that
                    // ObterDataCargaInicial finds.
                    dataCargaInicioIntegracao = integradorFabrica?.DtaInicioIntegracao ?? ObterDataCargaInicial(osDados, DatamartOperacoesEnum.OSApontamentos);
                }

                // The flags choose between the BETWEEN, < and >= filters on DTA_ENCERRAMENTO.
                var query = ObterQueryApontamentos(cargaInicial, dtaCargaInicial.HasValue);
                // Entries come back ordered by start date and technician CPF.
                var dados = ObterDados<ApontamentoOrdemServicoModel>(DatamartOperacoesEnum.OSApontamentos, query, osDados, dtaCargaInicial, dataCargaInicioIntegracao, cargaInicial);

                // No entries means no sends and no change to the flags.
                if (dados.Any())
                {
                    retorno = dados.Count;
                    var contadorLote = 0;
                    var count = 0;
                    var listaLote = new List<ApontamentoOrdemServicoModel>();

                    foreach (var item in dados)
                    {
                        var dadosTransmissao = new DatamartDadosTransmissao
                        {
                            Token = token,
                            Endpoint = endpoint
                        };

                        // Incremental mode sends each entry separately.
                        if (!cargaInicial)
                        {
                            dadosTransmissao.ArquivoJson = JsonConvert.SerializeObject(item, settingsJson);
                            var response = TransmitirObvavex(dadosTransmissao);

                            // Process record per send, with the run's start time and the success
                            // flag.
                            var rpFabricaModel = _gerFabricasModulo.ParseToProcessofabricaModel(osDados, dataTransmissao, (int)DatamartOperacoesEnum.OSApontamentos, response.IsSuccessful, _marca);
                            _gerFabricasModulo.RegistrarProcessoFabrica(rpFabricaModel);

                            if (parametros.ApiIntegradorLog == "S")
                            {
                                // The description names the OS and the service.
                                var descricaoLog = $"Nro OS = {item.NroOS}, Serviço = {item.ServicoId} - {item.Descricao}";
                                var dadosLog = ParseOSApontamentosToDadoLog(osDados, token, endpoint, response, item, descricaoLog, 'D');
                                RegistrarLog(dadosLog);
                            }
                        }
                        else
                        {
                            // Initial-load buffering of entries.
                            listaLote.Add(item);
                            contadorLote++;
                            count++;

                            // First row of each batch.
                            if (contadorLote == 1)
                            {
                                dataTransmissao = DateTime.Now;

                                // Hour-only comparison with DtHorarioCargaFim, which must have a
                                // value.
                                if (dataTransmissao.Hour < parametros.DtHorarioCargaFim.Value.Hour)
                                {
                                    // Checkpoints Atualizacao, which is DTA_INICIO, although the
                                    // window filter uses DTA_ENCERRAMENTO.
                                    var processoFabricaModel = _gerFabricasModulo.ParseToProcessoFabricaModel(_marca, osDados, item.Atualizacao, (int)DatamartOperacoesEnum.OSApontamentos);
                                    _gerFabricasModulo.AtualizarDataCargaInicial(processoFabricaModel);
                                }
                            }

                            // Flushes at 1000 entries or at the end of the result.
                            if (count == dados.Count || contadorLote == 1000)
                            {
                                dadosTransmissao.ArquivoJson = JsonConvert.SerializeObject(listaLote, settingsJson);
                                // One request for the whole buffer.
                                var response = TransmitirObvavex(dadosTransmissao);

                                foreach (var item2 in listaLote)
                                {
                                    if (parametros.ApiIntegradorLog == "S")
                                    {
                                        var descricaoLog = $"Nro OS = {item2.NroOS}, Serviço = {item2.ServicoId} - {item2.Descricao} - envio em lote";
                                        // Each entry is logged with the shared response and tag
                                        // 'C'.
                                        var dadosLog = ParseOSApontamentosToDadoLog(osDados, token, endpoint, response, item2, descricaoLog, 'C');
                                        RegistrarLog(dadosLog);
                                    }
                                }

                                // Starts a fresh batch.
                                listaLote.Clear();
                                contadorLote = 0;

                                // Marks the initial load complete after the final flush.
                                if (count == dados.Count)
                                    RegistrarFinalCargaInicial(DatamartOperacoesEnum.OSApontamentos);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The error text carries the method name.
                GravarLogErro(ParseToSisLogModel(Convert.ToInt32(parametros.Empresa), Convert.ToInt32(parametros.Revenda), EnumListaOperacoesIntegracaoDatamartObvavex.Erro, $"TrasmitirOSApontamentos - {ex.Message}"));
            }

            // Returns the fetched count regardless of errors.
            return $"StatusDescription: 200 OK,  Retorno: {retorno}  Ordem de Serviço Apontamentos transmitidas com sucesso.";
        }

        /// <summary>
        /// Packages a labor entry for RegistrarLog. NroOS is parsed with int.Parse, so an empty
        /// value gives 0 and a non-numeric one throws into the caller's catch.
        /// </summary>
        private DadosLogObvavexModel ParseOSApontamentosToDadoLog(DadosFabricaModel osDados, string token, string endpoint,
            RestSharp.IRestResponse response, ApontamentoOrdemServicoModel dados, string descricaoLog, char tipoLog)
        {
            return new DadosLogObvavexModel()
            {
                Empresa = osDados.Empresa,
                Revenda = osDados.Revenda,
                Operacao = DatamartOperacoesEnum.OSApontamentos,
                OperacaoLog = EnumListaOperacoesIntegracaoDatamartObvavex.OSApontamentos,
                Token = token,
                EndPoint = endpoint,
                ResultadoEnvio = response,
                DescricaoLog = descricaoLog,
                CargaInicial = tipoLog,
                Json = JsonConvert.SerializeObject(dados),
                NumeroOrdemServico = string.IsNullOrEmpty(dados.NroOS) ? 0 : int.Parse(dados.NroOS)
            };
        }

        /// <summary>
        /// Builds the labor-entry query from OFI_CDT. Only entries with SITUACAO 'F' and an OS
        /// number qualify, and the date filters apply to the end date.
        /// </summary>
        private string ObterQueryApontamentos(bool cargaInicial, bool possuiDtaCarga)
        {
            var limiteRegistros = limitarBuscaSQL();

            var query = DbContext.IsSqlServer()
                ? $"SELECT {limiteRegistros}"
                : $"SELECT ";

            // Atualizacao is the entry's start date, and it is the value later used as the
            // checkpoint.
            query += @"	CCC.DTA_INICIO AS Atualizacao, CP.NUMERO_DN NumeroDN,GR.CNPJ CNPJ,OA.CHASSI,OOS.NRO_OS NroOS,";

            if (DbContext.IsOracle()){
                // Oracle builds the Apontamento key by concatenating the start timestamp in
                // YYMMDDHH24MISS form (12 digits) with the mechanic code and the sequence number.
                query += @" TO_CHAR(CCC.DTA_INICIO,'YYMMDDHH24MISS') || CCC.MECANICO || CCC.SEQUENCIA AS Apontamento, ";
            }else {
                 // SQL Server uses format() and CONCAT; CONCAT treats NULL arguments as empty
                 // strings instead of making the whole key NULL.
                 query += @" CONCAT( format(CCC.DTA_INICIO ,'yyMMddhhmmsss') , CCC.MECANICO , CCC.SEQUENCIA) AS Apontamento, ";
            }

            // Categoria maps IDENTIFICACAO 'F' to FUNILEIRO, 'P' to PINTOR, and anything else,
            // NULL included, to MECANICO. Service, labor, OS and attendance joins are outer, so
            // those columns may be NULL. Mechanic, section and user joins are inner, so an entry
            // without them is dropped. TecnicoId is the user's CPF cast to text.
            query += @" cast(GU.CPF as varchar(15))  TecnicoId,OM.NOME TecnicoNome,
                                case when OS.IDENTIFICACAO = 'F' then 'FUNILEIRO' when OS.IDENTIFICACAO = 'P' then 'PINTOR' else 'MECANICO' end Categoria,
                                SER.MAODEOBRA ServicoId,MO.DES_RESUMIDA Descricao,CCC.DTA_INICIO  DtInicio,CCC.DTA_ENCERRAMENTO  DtFim,CCC.HORA_REAL TempoAplicado,
                                CCC.HORA_COBRADA TempoVendido,SER.UNIDADE_TEMPO TempoPadrao
                            from OFI_CDT CCC
                                inner join CHE_PARAMETRO CP on (CP.EMPRESA = CCC.EMPRESA and CP.REVENDA = CCC.REVENDA)
                                inner join GER_REVENDA GR on (GR.EMPRESA = CP.EMPRESA and GR.REVENDA = CP.REVENDA)
                                inner join OFI_MECANICO OM on (OM.EMPRESA = CCC.EMPRESA and OM.REVENDA = CCC.REVENDA and OM.MECANICO = CCC.MECANICO)
                                inner join OFI_SECAO OS on (OS.EMPRESA = OM.EMPRESA and OS.REVENDA = OM.REVENDA and OS.SECAO_OFICINA = OM.SECAO_OFICINA)
                                inner join GER_USUARIO GU on (GU.USUARIO = OM.USUARIO)
                                left outer join OFI_SERVICO SER on (SER.EMPRESA = CCC.EMPRESA and SER.SERVICO = CCC.SERVICO)
                                left outer join OFI_MAODEOBRA MO on (MO.EMPRESA = SER.EMPRESA and MO.MAODEOBRA = SER.MAODEOBRA)
                                left outer join OFI_ORDEM_SERVICO OOS on (OOS.EMPRESA = CCC.EMPRESA and OOS.REVENDA = CCC.REVENDA and OOS.NRO_OS = CCC.NRO_OS)
                                left outer join OFI_ATENDIMENTO OA on (OA.EMPRESA = OOS.EMPRESA and OA.REVENDA = OOS.REVENDA and OA.CONTATO = OOS.CONTATO)
                    WHERE CCC.EMPRESA = :CodEmpresa and CCC.REVENDA = :CodRevenda and CCC.SITUACAO = 'F' and CCC.NRO_OS is not null ";

            if (cargaInicial)
            {
                if (possuiDtaCarga)
                {
                    // Initial-load window on the entry's end date, both ends included.
                    query += " AND (CCC.DTA_ENCERRAMENTO BETWEEN :DataCargaInicial AND :DataInicioIntegracao)";
                }
                else
                {
                    // Without a start date, entries finished before the integration start qualify.
                    query += " AND (CCC.DTA_ENCERRAMENTO < :DataInicioIntegracao)";
                }
            }

            if (!cargaInicial)
                query += " AND  CCC.DTA_ENCERRAMENTO >= :DataUltimoMovimento ";


            // Oracle appends the cap to WHERE.
            if (DbContext.IsOracle())
                query += $" and {limiteRegistros}";

            // Ordered by start date, then technician CPF, so each batch begins with its oldest
            // start.
            query += " order by CCC.DTA_INICIO, GU.CPF";
            return query;
        }

        /// <summary>
        /// Sends parts on budgets (sta_orcpcs), combining workshop budget requests and counter
        /// sales, using the same mode selection and batching as the other Transmit methods. The
        /// checkpoint value is the budget date.
        /// </summary>
        public string TransmitirOrcamentoPecas(DadosFabricaModel osDados)
        {
            // Fetched row count, assigned before sending.
            var retorno = 0;
            try
            {
                // Disabled integration throws 412 to the catch.
                if (!ValidaIntegracao(DatamartOperacoesEnum.OrcamentoPecas))
                    throw new BeltaroException("Integração para Orçamentos e Peças não habilitada", null,
                        (int)System.Net.HttpStatusCode.PreconditionFailed);

                DateTime? dtaCargaInicial = null;
                // Overwritten during an initial load; not bound otherwise.
                var dataCargaInicioIntegracao = DateTime.Now.AddDays(-1000);
                var dataTransmissao = DateTime.Now;
                var token = getToken();
                // Endpoint name for budget parts.
                var endpoint = "sta_orcpcs";

                // Settings for OrcamentoPecas; null is tolerated.
                var integradorFabrica = _gerFabricasModulo.ObterDadosOperacaoFabrica(_marca, DatamartOperacoesEnum.OrcamentoPecas);
                // The mode is fixed for the run.
                var cargaInicial = HorarioAgendadoCargaInicial(_marca, DatamartOperacoesEnum.OrcamentoPecas);

                if (cargaInicial)
                {
                    dtaCargaInicial = integradorFabrica?.DtaCargaInicial;
                    // Falls back to the oldest budget date from ObterDataCargaInicial.
                    dataCargaInicioIntegracao = integradorFabrica?.DtaInicioIntegracao ?? ObterDataCargaInicial(osDados, DatamartOperacoesEnum.OrcamentoPecas);
                }

                // Flags and bound parameters must agree, as in every builder.
                var query = ObterQueryOrcamentoPecas(cargaInicial, dtaCargaInicial.HasValue);
                // Capped by parametros.IntervaloExecucaoService through the query's outer limit.
                var dados = ObterDados<OrcamentoPecasModel>(DatamartOperacoesEnum.OrcamentoPecas, query, osDados, dtaCargaInicial, dataCargaInicioIntegracao, cargaInicial);

                // An empty result sends nothing.
                if (dados.Any())
                {
                    retorno = dados.Count;
                    var contadorLote = 0;
                    var count = 0;

                    var listaLote = new List<OrcamentoPecasModel>();

                    foreach (var item in dados)
                    {
                        var dadosTransmissao = new DatamartDadosTransmissao
                        {
                            Token = token,
                            Endpoint = endpoint
                        };

                        // Incremental mode sends one budget part per request.
                        if (!cargaInicial)
                        {
                            dadosTransmissao.ArquivoJson = JsonConvert.SerializeObject(item, settingsJson);
                            var response = TransmitirObvavex(dadosTransmissao);

                            // Records each single send under OrcamentoPecas.
                            var rpFabricaModel = _gerFabricasModulo.ParseToProcessofabricaModel(osDados, dataTransmissao, (int)DatamartOperacoesEnum.OrcamentoPecas, response.IsSuccessful, _marca);
                            _gerFabricasModulo.RegistrarProcessoFabrica(rpFabricaModel);

                            if (parametros.ApiIntegradorLog == "S")
                            {
                                // The description names the budget number and the part.
                                var descricaoLog = $"Nro Orçamento = {item.NroOrcamento} - Peça = {item.ProdutoId}";
                                var dadosLog = ParseOrcamentoPecasToDadoLog(osDados, token, endpoint, response, item, descricaoLog, 'D');
                                RegistrarLog(dadosLog);
                            }
                        }
                        else
                        {
                            // Initial-load buffering.
                            listaLote.Add(item);
                            contadorLote++;
                            count++;

                            // First row of each batch.
                            if (contadorLote == 1)
                            {
                                dataTransmissao = DateTime.Now;

                                // Hour-only check; for example, with an end hour of 8, 07:30
                                // checkpoints and 08:15 does not.
                                if (dataTransmissao.Hour < parametros.DtHorarioCargaFim.Value.Hour)
                                {
                                    // The checkpoint is the row's budget date.
                                    var processoFabricaModel = _gerFabricasModulo.ParseToProcessoFabricaModel(_marca, osDados, item.Atualizacao, (int)DatamartOperacoesEnum.OrcamentoPecas);
                                    _gerFabricasModulo.AtualizarDataCargaInicial(processoFabricaModel);
                                }
                            }

                            // Flushes at 1000 rows or at the end of the result.
                            if (count == dados.Count || contadorLote == 1000)
                            {
                                // This array is serialized with default Json.NET settings rather
                                // than settingsJson, so its DateTime values are not written with
                                // the yyyy-MM-ddTHH:mm:ssZ pattern.
                                dadosTransmissao.ArquivoJson = JsonConvert.SerializeObject(listaLote);
                                var response = TransmitirObvavex(dadosTransmissao);

                                foreach (var item2 in listaLote)
                                {
                                    if (parametros.ApiIntegradorLog == "S")
                                    {
                                        var descricaoLog = $"Nro Orçamento = {item2.NroOrcamento} - Peça = {item2.ProdutoId} - envio em lote";
                                        // Each buffered row is logged with the shared response and
                                        // tag 'C'.
                                        var dadosLog = ParseOrcamentoPecasToDadoLog(osDados, token, endpoint, response, item2, descricaoLog, 'C');
                                        RegistrarLog(dadosLog);
                                    }
                                }

                                // Resets the buffer and the batch counter.
                                listaLote.Clear();
                                contadorLote = 0;

                                // Flags the initial load complete after the final flush.
                                if (count == dados.Count)
                                    RegistrarFinalCargaInicial(DatamartOperacoesEnum.OrcamentoPecas);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The method name is prefixed to the error message.
                GravarLogErro(ParseToSisLogModel(Convert.ToInt32(parametros.Empresa), Convert.ToInt32(parametros.Revenda), EnumListaOperacoesIntegracaoDatamartObvavex.Erro, $"TransmitirOrcamentoPecas - {ex.Message}"));
            }

            // Returns the fetched count even after an error.
            return $"StatusDescription: 200 OK,  Retorno: {retorno}  Orçamento de Peças transmitidas com sucesso.";
        }

        /// <summary>
        /// Packages a budget-part row for RegistrarLog. Budget parts carry no OS number here, so
        /// NumeroOrdemServico is 0.
        /// </summary>
        private DadosLogObvavexModel ParseOrcamentoPecasToDadoLog(DadosFabricaModel osDados, string token, string endpoint,
            RestSharp.IRestResponse response, OrcamentoPecasModel item, string descricaoLog, char tipoLog)
        {
            return new DadosLogObvavexModel()
            {
                Empresa = osDados.Empresa,
                Revenda = osDados.Revenda,
                Operacao = DatamartOperacoesEnum.OrcamentoPecas,
                OperacaoLog = EnumListaOperacoesIntegracaoDatamartObvavex.OrcamentoPecas,
                Token = token,
                EndPoint = endpoint,
                ResultadoEnvio = response,

                DescricaoLog = descricaoLog,
                CargaInicial = tipoLog,
                Json = JsonConvert.SerializeObject(item),
                NumeroOrdemServico = 0
            };
        }

        /// <summary>
        /// Builds a UNION ALL of workshop budget parts (OFI_PECA_SOLICITADA, attendance origin 'O')
        /// and counter budget parts (PEC_PECA_BALCAO, origin 'P'). Each half gets its own date
        /// filter, and the result is capped by parametros.IntervaloExecucaoService after the union.
        /// </summary>
        private string ObterQueryOrcamentoPecas(bool cargaInicial, bool possuiDtaCarga)
        {
            var query = "SELECT ";

            // On Oracle the union is wrapped in an outer SELECT listing the column names, so
            // ROWNUM can cap the combined rows.
            if (DbContext.IsOracle())
                query += @" ATUALIZACAO,CONTATO,NUMERODN,NumeroDN,CNPJ,CHASSI,NroOrcamento,ProdutoId,NomeProduto,
                           Situacao,Quantidade,Unitario,Desconto,Lancamento FROM (SELECT ";

            // Workshop half: Situacao maps 0, 1, 8 and 9 to ABERTO, COMPROMETIDO, CANCELADO and
            // ENCERRADO, and any other code gives NULL. Lancamento is the part's NRO_LANCAMENTO.
            query += $@"	ORC.DTA_ORCAMENTO AS Atualizacao, ORC.CONTATO Contato, PAR.NUMERO_DN AS NumeroDN, REV.CNPJ AS Cnpj
	                        , ATE.CHASSI AS Chassi, ORC.NRO_ORCAMENTO AS NroOrcamento, PIE.ITEM_ESTOQUE_PUB AS ProdutoId, PIE.DES_ITEM_ESTOQUE AS NomeProduto
	                        , CASE ORC.SITUACAO WHEN 0 THEN 'ABERTO'
		                        WHEN 1 THEN 'COMPROMETIDO'
		                        WHEN 8 THEN 'CANCELADO'
		                        WHEN 9 THEN 'ENCERRADO'
		                     END AS Situacao
                            ,OPS.QUANTIDADE AS Quantidade, OPS.VAL_UNITARIO AS Unitario, OPS.VAL_DESCONTO AS Desconto, OPS.NRO_LANCAMENTO AS Lancamento
                        FROM OFI_ORCAMENTO ORC
                            INNER JOIN OFI_ATENDIMENTO ATE ON (ATE.EMPRESA = ORC.EMPRESA AND ATE.REVENDA = ORC.REVENDA AND ATE.CONTATO = ORC.CONTATO AND ATE.ORIGEM = 'O')
                            INNER JOIN OFI_PECA_SOLICITADA OPS ON (OPS.EMPRESA = ORC.EMPRESA AND OPS.REVENDA = ORC.REVENDA AND OPS.CONTATO = ORC.CONTATO)
                            LEFT OUTER JOIN OFI_PECA_OS OPO ON (OPO.EMPRESA = OPS.EMPRESA AND OPO.REVENDA = OPS.REVENDA AND OPO.CONTATO = OPS.CONTATO AND OPO.NRO_LANCAMENTO = OPS.NRO_LANCAMENTO AND OPO.NRO_SOLICITACAO = OPS.NRO_SOLICITACAO)
                            INNER JOIN PEC_ITEM_ESTOQUE PIE ON (PIE.EMPRESA = OPS.EMPRESA AND PIE.ITEM_ESTOQUE = OPS.ITEM_ESTOQUE)
                            INNER JOIN CHE_PARAMETRO PAR ON (PAR.EMPRESA = ORC.EMPRESA AND PAR.REVENDA = ORC.REVENDA)
                            INNER JOIN GER_REVENDA REV ON (REV.EMPRESA = ORC.EMPRESA AND REV.REVENDA = ORC.REVENDA)
                        WHERE ORC.EMPRESA = :CodEmpresa AND ORC.REVENDA = :CodRevenda ";

            if (cargaInicial)
            {
                if (possuiDtaCarga)
                {
                    // Initial-load window on the budget date for the workshop half.
                    query += " AND (ORC.DTA_ORCAMENTO BETWEEN :DataCargaInicial AND :DataInicioIntegracao)";
                }
                else
                {
                    query += " AND (ORC.DTA_ORCAMENTO < :DataInicioIntegracao)";
                }
            }

            if (!cargaInicial)
                query += " AND (ORC.DTA_ORCAMENTO > :DataUltimoMovimento)";

            // Counter half: UNION ALL keeps duplicate rows. Contato is the counter attendance
            // number, and Lancamento is PPB.ORDEM.
            query +=
                @" UNION ALL
                        SELECT ORC.DTA_ORCAMENTO AS atualizacao, PPB.ATENDE_BALCAO Contato, PAR.NUMERO_DN AS NumeroDN, REV.CNPJ AS Cnpj, ATE.CHASSI AS Chassi
	                        , ORC.NRO_ORCAMENTO AS NroOrcamento, PIE.ITEM_ESTOQUE_PUB AS ProdutoId, PIE.DES_ITEM_ESTOQUE AS NomeProduto
                            , CASE ORC.SITUACAO
		                        WHEN 0 THEN 'ABERTO'
		                        WHEN 1 THEN 'COMPROMETIDO'
		                        WHEN 8 THEN 'CANCELADO'
		                        WHEN 9 THEN 'ENCERRADO'
		                    END AS Situacao
	                        , PPB.QUANTIDADE AS Quantidade, PPB.VAL_UNITARIO AS Unitario, PPB.VAL_DESCONTO AS Desconto, PPB.ORDEM AS Lancamento
                        FROM OFI_ORCAMENTO ORC
                            INNER JOIN CHE_PARAMETRO PAR ON (PAR.EMPRESA = ORC.EMPRESA AND PAR.REVENDA = ORC.REVENDA)
                            INNER JOIN PEC_PECA_BALCAO PPB ON (PPB.EMPRESA = ORC.EMPRESA AND PPB.REVENDA = ORC.REVENDA AND PPB.ATENDE_BALCAO = ORC.CONTATO)
                            INNER JOIN PEC_ITEM_ESTOQUE PIE ON (PIE.EMPRESA = PPB.EMPRESA AND PIE.ITEM_ESTOQUE = PPB.ITEM_ESTOQUE)
                            INNER JOIN GER_REVENDA REV ON (REV.EMPRESA = PPB.EMPRESA AND REV.REVENDA = PPB.REVENDA)
                            INNER JOIN OFI_ATENDIMENTO ATE ON (ATE.EMPRESA = ORC.EMPRESA AND ATE.REVENDA = ORC.REVENDA AND ATE.CONTATO = ORC.CONTATO AND ATE.ORIGEM = 'P')
                        WHERE ORC.EMPRESA = :CodEmpresa AND ORC.REVENDA = :CodRevenda ";

            if (cargaInicial)
            {
                if (possuiDtaCarga)
                {
                    // The same window is repeated for the counter half, because each SELECT needs
                    // its own filter.
                    query += " AND (ORC.DTA_ORCAMENTO BETWEEN :DataCargaInicial AND :DataInicioIntegracao)";
                }
                else
                {
                    query += " AND (ORC.DTA_ORCAMENTO < :DataInicioIntegracao)";
                }
            }

            if (!cargaInicial)
                query += " AND (ORC.DTA_ORCAMENTO > :DataUltimoMovimento)";

            if (DbContext.IsSqlServer())
            {
                // SQL Server orders by Atualizacao and fetches at most IntervaloExecucaoService
                // rows.
                query += $"ORDER BY ATUALIZACAO ASC OFFSET 0 ROWS FETCH NEXT {parametros.IntervaloExecucaoService} ROWS ONLY";
            }
            else
            {
                query +=
                    $" ) WHERE ROWNUM <= {parametros.IntervaloExecucaoService}  ORDER BY ORC.DTA_ORCAMENTO ASC, ORC.NRO_ORCAMENTO ASC";
            }
            return query;
        }

        /// <summary>
        /// Sends vehicle stock entries (sta_estvei), built from incoming fiscal movements of
        /// vehicles still located in stock. The mode selection, batching and checkpoint flow follow
        /// the other Transmit methods, with the processing date of the movement as the checkpoint
        /// value.
        /// </summary>
        public string TransmitirEstoqueVeiculos(DadosFabricaModel osDados)
        {
            // The fetched count returned in the message.
            var retorno = 0;
            try
            {
                // Unlike the other methods, this one throws an ArgumentException without a status
                // code; the same catch logs it.
                if (!ValidaIntegracao(DatamartOperacoesEnum.EstoqueVeiculos))
                    throw new ArgumentException("Integração Estoque de Veículos não habilitada");

                DateTime? dtaCargaInicial = null;
                // Replaced during an initial load; ignored in incremental runs.
                var dataCargaInicioIntegracao = DateTime.Now.AddDays(-1000);
                var dataTransmissao = DateTime.Now;
                var token = getToken();
                // Endpoint name for vehicle stock.
                var endpoint = "sta_estvei";
                // Settings for EstoqueVeiculos; null falls back to the database date.
                var integradorFabrica = _gerFabricasModulo.ObterDadosOperacaoFabrica(_marca, DatamartOperacoesEnum.EstoqueVeiculos);
                // Mode fixed for the run.
                var cargaInicial = HorarioAgendadoCargaInicial(_marca, DatamartOperacoesEnum.EstoqueVeiculos);

                if (cargaInicial)
                {
                    dtaCargaInicial = integradorFabrica?.DtaCargaInicial;
                    // Upper bound from configuration or from the oldest processing date found.
                    dataCargaInicioIntegracao = integradorFabrica?.DtaInicioIntegracao ?? ObterDataCargaInicial(osDados, DatamartOperacoesEnum.EstoqueVeiculos);
                }

                // The flags select the filter on FMC.DTA_PROCESSAMENTO.
                var query = ObterQueryEstoqueVeiculos(cargaInicial, dtaCargaInicial.HasValue);
                var dados = ObterDados<EstoqueVeiculoModel>(DatamartOperacoesEnum.EstoqueVeiculos, query, osDados, dtaCargaInicial, dataCargaInicioIntegracao, cargaInicial);

                // An empty result leaves flags and checkpoints untouched.
                if (dados.Any())
                {
                    retorno = dados.Count;
                    var contadorLote = 0;
                    var count = 0;

                    var listaLote = new List<EstoqueVeiculoModel>();

                    foreach (var item in dados)
                    {
                        var dadosTransmissao = new DatamartDadosTransmissao
                        {
                            Token = token,
                            Endpoint = endpoint
                        };

                        // Incremental mode sends each vehicle separately.
                        if (!cargaInicial)
                        {
                            dadosTransmissao.ArquivoJson = JsonConvert.SerializeObject(item, settingsJson);
                            var response = TransmitirObvavex(dadosTransmissao);

                            // Process record per vehicle send.
                            var rpFabricaModel = _gerFabricasModulo.ParseToProcessofabricaModel(osDados, dataTransmissao, (int)DatamartOperacoesEnum.EstoqueVeiculos, response.IsSuccessful, _marca);
                            _gerFabricasModulo.RegistrarProcessoFabrica(rpFabricaModel);

                            if (parametros.ApiIntegradorLog == "S")
                            {
                                // The description names the chassis and the model.
                                var descricaoLog = "Veículo Chassi " + item.Chassi + " - Modelo " + item.DescModelo;
                                var dadosLog = ParseEstoqueVeiculosToDadoLog(osDados, token, endpoint, response, item, descricaoLog, 'D');
                                RegistrarLog(dadosLog);
                            }
                        }
                        else
                        {
                            // Initial-load buffering of vehicles.
                            listaLote.Add(item);
                            contadorLote++;
                            count++;

                            // First row of each batch.
                            if (contadorLote == 1)
                            {
                                dataTransmissao = DateTime.Now;

                                // Hour-only comparison; DtHorarioCargaFim must be set.
                                if (dataTransmissao.Hour < parametros.DtHorarioCargaFim.Value.Hour)
                                {
                                    // Checkpoints the movement's processing date.
                                    var processoFabricaModel = _gerFabricasModulo.ParseToProcessoFabricaModel(_marca, osDados, item.Atualizacao, (int)DatamartOperacoesEnum.EstoqueVeiculos);
                                    _gerFabricasModulo.AtualizarDataCargaInicial(processoFabricaModel);
                                }
                            }

                            // Flushes at 1000 rows or at the end of the result.
                            if (count == dados.Count || contadorLote == 1000)
                            {
                                dadosTransmissao.ArquivoJson = JsonConvert.SerializeObject(listaLote, settingsJson);
                                // One request for the batch array.
                                var response = TransmitirObvavex(dadosTransmissao);

                                foreach (var item2 in listaLote)
                                {
                                    if (parametros.ApiIntegradorLog == "S")
                                    {
                                        var descricaoLog = $"Veículo Chassi {item2.Chassi} - Modelo {item2.DescModelo} - envio em lote";
                                        // Each vehicle in the batch is logged with the shared
                                        // response, tagged 'C'.
                                        var dadosLog = ParseEstoqueVeiculosToDadoLog(osDados, token, endpoint, response, item2, descricaoLog, 'C');
                                        RegistrarLog(dadosLog);
                                    }
                                }

                                // Starts a new batch.
                                listaLote.Clear();
                                contadorLote = 0;

                                // Sets the completion flag after the last flush.
                                if (count == dados.Count)
                                    RegistrarFinalCargaInicial(DatamartOperacoesEnum.EstoqueVeiculos);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs the error with the method name.
                GravarLogErro(ParseToSisLogModel(Convert.ToInt32(parametros.Empresa), Convert.ToInt32(parametros.Revenda), EnumListaOperacoesIntegracaoDatamartObvavex.Erro, $"TransmitirEstoqueVeiculos - {ex.Message}"));
            }

            // Returns the fetched count regardless of errors.
            return $"StatusDescription: 200 OK,  Retorno: {retorno} Estoque de Veículos transmitidas com sucesso.";
        }

        /// <summary>
        /// Packages a vehicle row for RegistrarLog, with NumeroOrdemServico fixed at 0.
        /// </summary>
        private DadosLogObvavexModel ParseEstoqueVeiculosToDadoLog(DadosFabricaModel osDados, string token, string endpoint,
           RestSharp.IRestResponse response, EstoqueVeiculoModel dados, string descricaoLog, char tipoLog)
        {
            return new DadosLogObvavexModel()
            {
                Empresa = osDados.Empresa,
                Revenda = osDados.Revenda,
                Operacao = DatamartOperacoesEnum.EstoqueVeiculos,
                OperacaoLog = EnumListaOperacoesIntegracaoDatamartObvavex.EstoqueVeiculos,
                Token = token,
                EndPoint = endpoint,
                ResultadoEnvio = response,
                DescricaoLog = descricaoLog,
                CargaInicial = tipoLog,
                Json = JsonConvert.SerializeObject(dados),
                NumeroOrdemServico = 0
            };
        }

        /// <summary>
        /// Builds the vehicle-stock query from fiscal movement headers. The cap goes after SELECT
        /// on SQL Server or into WHERE on Oracle.
        /// </summary>
        private string ObterQueryEstoqueVeiculos(bool cargaInicial, bool possuiDtaCarga)
        {
            var limiteRegistros = limitarBuscaSQL();

            var query = DbContext.IsSqlServer()
                ? $"SELECT {limiteRegistros}"
                : $"SELECT ";

            // A movement header joins its vehicle movements, limited to transaction types with
            // TIPO 'E' and SUBTIPO_TRANSACAO 'N', and to vehicles whose situation has LOCALIZACAO
            // 'E'. Every join here is inner, so a vehicle without a follow-up record, model or
            // situation row is left out. Atualizacao is the movement's processing date, and
            // NfEntrada its note number.
            query += @" FMC.DTA_PROCESSAMENTO Atualizacao, PAR.NUMERO_DN AS NumeroDN,GER.CNPJ ,FMV.CHASSI,OFS.PLACA,OFS.MOTOR AS NroMotor
	                    ,VM.DES_MODELO AS DescModelo,OFS.COR AS ModeloCor,OFS.KM_ATUAL AS Kilometragem,OFS.ANO_MODELO AS AnoModelo 
	                    ,FMC.NUMERO_NOTA_FISCAL AS NfEntrada,OFS.DTA_PRODUCAO AS DtProducao,VEI.DTA_COMPRA_FABRICA AS DtCompra,VEI.DTA_ENTRADA AS DtEntrada
                    FROM FAT_MOVIMENTO_CAPA FMC
                        INNER JOIN CHE_PARAMETRO PAR ON (PAR.EMPRESA = FMC.EMPRESA AND  PAR.REVENDA = FMC.REVENDA)
                        INNER JOIN (SELECT FMV1.EMPRESA,FMV1.REVENDA,FMV1.NUMERO_NOTA_FISCAL,FMV1.SERIE_NOTA_FISCAL,FMV1.CONTADOR,FMV1.TIPO_TRANSACAO
                            ,FMV1.VEICULO,VVE.CHASSI FROM FAT_MOVIMENTO_VEICULO FMV1 INNER JOIN VEI_VEICULO VVE ON (FMV1.EMPRESA = VVE.EMPRESA 
                                AND FMV1.REVENDA = VVE.REVENDA_ORIGEM AND FMV1.VEICULO = VVE.VEICULO)
			                ) FMV ON (FMC.EMPRESA = FMV.EMPRESA AND FMC.EMPRESA = FMV.REVENDA AND FMC.NUMERO_NOTA_FISCAL = FMV.NUMERO_NOTA_FISCAL 
                                AND FMC.SERIE_NOTA_FISCAL = FMV.SERIE_NOTA_FISCAL AND FMC.TIPO_TRANSACAO = FMV.TIPO_TRANSACAO AND FMC.CONTADOR = FMV.CONTADOR)
		                INNER JOIN GER_REVENDA GER ON (GER.EMPRESA = FMC.EMPRESA AND GER.REVENDA = FMC.REVENDA)
                        INNER JOIN FAT_TIPO_TRANSACAO FTT ON (FTT.TIPO_TRANSACAO = FMV.TIPO_TRANSACAO AND FTT.TIPO = 'E' AND FTT.SUBTIPO_TRANSACAO = 'N')
                        INNER JOIN VEI_VEICULO VEI ON (VEI.EMPRESA = FMV.EMPRESA AND VEI.CHASSI = FMV.CHASSI AND VEI.VEICULO = FMV.VEICULO)
                        INNER JOIN OFI_FICHA_SEGUIMENTO OFS ON (OFS.EMPRESA = VEI.EMPRESA AND OFS.CHASSI = VEI.CHASSI)
                        INNER JOIN VEI_MODELO VM ON (VM.EMPRESA = OFS.EMPRESA AND VM.MODELO = OFS.MODELO)
                        INNER JOIN VEI_SITUACAO SIT ON (SIT.EMPRESA = VEI.EMPRESA AND SIT.SITUACAO = VEI.SITUACAO AND SIT.LOCALIZACAO = 'E')
                    WHERE FMC.EMPRESA = :CodEmpresa AND FMC.REVENDA = :CodRevenda ";

            if (cargaInicial)
            {
                if (possuiDtaCarga)
                {
                    // Initial-load window on the processing date.
                    query += " AND (FMC.DTA_PROCESSAMENTO BETWEEN :DataCargaInicial AND :DataInicioIntegracao)";
                }
                else
                {
                    // With no lower bound, every movement before the integration start qualifies.
                    query += " AND (FMC.DTA_PROCESSAMENTO < :DataInicioIntegracao)";
                }
            }
            if (!cargaInicial)
                query += " AND FMC.DTA_PROCESSAMENTO >= :DataUltimoMovimento";

            // Oracle adds the cap as a WHERE condition.
            if (DbContext.IsOracle())
                query += $" and {limiteRegistros}";

            // Ascending processing date keeps the oldest row first in each batch.
            query += " ORDER BY FMC.DTA_PROCESSAMENTO ASC";
            return query;
        }

        /// <summary>
        /// Sends services on budgets (sta_orcsrv) with the same incremental and batched
        /// initial-load flow as the other Transmit methods. The checkpoint value is the budget
        /// date.
        /// </summary>
        public string TransmitirOrcaServicos(DadosFabricaModel osDados)
        {
            // Rows fetched, reported in the returned text.
            var retorno = 0;
            try
            {
                // This exception uses the same message text as TrasmitirOSPecas. In the error log,
                // the TransmitirOrcaServicos prefix added by the catch is what tells them apart.
                if (!ValidaIntegracao(DatamartOperacoesEnum.OrcamentoServicos))
                    throw new BeltaroException("Integração para Peças de Ordem de Serviços não habilitada", null,
                        (int)System.Net.HttpStatusCode.PreconditionFailed);

                DateTime? dtaCargaInicial = null;
                // Replaced during an initial load; otherwise unused.
                var dataCargaInicioIntegracao = DateTime.Now.AddDays(-1000);
                var dataTransmissao = DateTime.Now;
                var token = getToken();
                // Endpoint name for budget services.
                var endpoint = "sta_orcsrv";

                // Settings for OrcamentoServicos; may be null.
                var integradorFabrica = _gerFabricasModulo.ObterDadosOperacaoFabrica(_marca, DatamartOperacoesEnum.OrcamentoServicos);
                // Mode decided once.
                var cargaInicial = HorarioAgendadoCargaInicial(_marca, DatamartOperacoesEnum.OrcamentoServicos);

                if (cargaInicial)
                {
                    dtaCargaInicial = integradorFabrica?.DtaCargaInicial;
                    // Falls back to the oldest budget date with services.
                    dataCargaInicioIntegracao = integradorFabrica?.DtaInicioIntegracao ?? ObterDataCargaInicial(osDados, DatamartOperacoesEnum.OrcamentoServicos);
                }

                // Flags must match the parameters ObterDados binds.
                var query = ObterQueryOrcamentoServicos(cargaInicial, dtaCargaInicial.HasValue);
                var dados = ObterDados<OrcamentoServicoModel>(DatamartOperacoesEnum.OrcamentoServicos, query, osDados, dtaCargaInicial, dataCargaInicioIntegracao, cargaInicial);

                // No rows means no sends.
                if (dados.Any())
                {
                    retorno = dados.Count;
                    var contadorLote = 0;
                    var count = 0;
                    var listaLote = new List<OrcamentoServicoModel>();
                    foreach (var item in dados)
                    {
                        var dadosTransmissao = new DatamartDadosTransmissao
                        {
                            Token = token,
                            Endpoint = endpoint
                        };

                        // Incremental mode: one request per budget service.
                        if (!cargaInicial)
                        {
                            dadosTransmissao.ArquivoJson = JsonConvert.SerializeObject(item, settingsJson);
                            var response = TransmitirObvavex(dadosTransmissao);

                            // Records each single send with the run's start time.
                            var rpFabricaModel = _gerFabricasModulo.ParseToProcessofabricaModel(osDados, dataTransmissao, (int)DatamartOperacoesEnum.OrcamentoServicos, response.IsSuccessful, _marca);
                            _gerFabricasModulo.RegistrarProcessoFabrica(rpFabricaModel);

                            if (parametros.ApiIntegradorLog == "S")
                            {
                                // The description names the budget and the service.
                                var descricaoLog = $"Nro Orçamento = {item.NroOrcamento}, Serviço = {item.ServicoId} - {item.DescServico}";
                                var dadosLog = ParseOrcamentoServicosToDadoLog(osDados, token, endpoint, response, item, descricaoLog, 'D');
                                RegistrarLog(dadosLog);
                            }
                        }
                        else
                        {
                            // Initial-load buffering.
                            listaLote.Add(item);
                            contadorLote++;
                            count++;

                            // First row of each batch.
                            if (contadorLote == 1)
                            {
                                dataTransmissao = DateTime.Now;

                                // Hour-only check against DtHorarioCargaFim.
                                if (dataTransmissao.Hour < parametros.DtHorarioCargaFim.Value.Hour)
                                {
                                    // Checkpoints the budget date of the batch's first row.
                                    var processoFabricaModel = _gerFabricasModulo.ParseToProcessoFabricaModel(_marca, osDados, item.Atualizacao, (int)DatamartOperacoesEnum.OrcamentoServicos);
                                    _gerFabricasModulo.AtualizarDataCargaInicial(processoFabricaModel);
                                }
                            }

                            // Flushes at 1000 rows or at the end of the result.
                            if (count == dados.Count || contadorLote == 1000)
                            {
                                // Batch payload serialized with settingsJson.
                                dadosTransmissao.ArquivoJson = JsonConvert.SerializeObject(listaLote, settingsJson);
                                var response = TransmitirObvavex(dadosTransmissao);

                                foreach (var item2 in listaLote)
                                {
                                    if (parametros.ApiIntegradorLog == "S")
                                    {
                                        var descricaoLog = $"Nro Orçamento = {item2.NroOrcamento}, Serviço = {item2.ServicoId} - {item2.DescServico} - envio em lote";
                                        // Batch rows are logged with the shared response, tag 'C'.
                                        var dadosLog = ParseOrcamentoServicosToDadoLog(osDados, token, endpoint, response, item2, descricaoLog, 'C');
                                        RegistrarLog(dadosLog);
                                    }
                                }

                                // Resets for the next batch.
                                listaLote.Clear();
                                contadorLote = 0;

                                // Sets the completion flag after the final flush.
                                if (count == dados.Count)
                                    RegistrarFinalCargaInicial(DatamartOperacoesEnum.OrcamentoServicos);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs the error under this method's name.
                GravarLogErro(ParseToSisLogModel(Convert.ToInt32(parametros.Empresa), Convert.ToInt32(parametros.Revenda), EnumListaOperacoesIntegracaoDatamartObvavex.Erro, $"TransmitirOrcaServicos - {ex.Message}"));
            }

            // Returns the fetched count whether or not an error occurred.
            return $"StatusDescription: 200 OK,  Retorno: {retorno} Orçamentos de Serviços transmitidas com sucesso.";
        }

        /// <summary>
        /// Packages a budget-service row for RegistrarLog, with NumeroOrdemServico fixed at 0.
        /// </summary>
        private DadosLogObvavexModel ParseOrcamentoServicosToDadoLog(DadosFabricaModel osDados, string token, string endpoint, RestSharp.IRestResponse response,
                 OrcamentoServicoModel dados, string descricaoLog, char tipoLog)
        {
            return new DadosLogObvavexModel()
            {
                Empresa = osDados.Empresa,
                Revenda = osDados.Revenda,
                Operacao = DatamartOperacoesEnum.OrcamentoServicos,
                OperacaoLog = EnumListaOperacoesIntegracaoDatamartObvavex.OrcamentoServicos,
                Token = token,
                EndPoint = endpoint,
                ResultadoEnvio = response,
                DescricaoLog = descricaoLog,
                CargaInicial = tipoLog,
                Json = JsonConvert.SerializeObject(dados),
                NumeroOrdemServico = 0
            };
        }

        /// <summary>
        /// Builds the budget-services query for workshop budgets (attendance origin 'O') with their
        /// requested services. The date filter is on the budget date.
        /// </summary>
        private string ObterQueryOrcamentoServicos(bool cargaInicial, bool possuiDtaCarga)
        {
            var limiteRegistros = limitarBuscaSQL();

            var query = DbContext.IsSqlServer()
                ? $"SELECT {limiteRegistros}"
                : $"SELECT ";

            // TMO is the requested quantity and ValorUnitario its unit value. Situacao maps codes
            // 0, 1, 8 and 9 and gives NULL for others. The inner joins require a service,
            // parameter and revenue record for each row.
            query += $@" ORC.DTA_ORCAMENTO AS Atualizacao,PAR.NUMERO_DN AS NumeroDN,REV.CNPJ AS Cnpj,ATE.CHASSI AS Chassi,
                            ORC.NRO_ORCAMENTO AS NroOrcamento,OS.MAODEOBRA  AS ServicoId,OSS.DESCRICAO AS DescServico,
	                        CASE ORC.SITUACAO WHEN 0 THEN 'ABERTO' WHEN 1 THEN 'COMPROMETIDO' WHEN 8 THEN 'CANCELADO' WHEN 9 THEN 'ENCERRADO'
	                        END AS Situacao,OSS.QUANTIDADE AS TMO,OSS.VAL_UNITARIO AS ValorUnitario,OSS.VAL_DESCONTO AS Desconto 
                            FROM OFI_ORCAMENTO ORC 
                            INNER JOIN OFI_ATENDIMENTO ATE ON (ATE.EMPRESA = ORC.EMPRESA AND ATE.REVENDA = ORC.REVENDA AND ATE.CONTATO = ORC.CONTATO AND ATE.ORIGEM = 'O')
                            INNER JOIN OFI_SERVICO_SOLICITADO OSS ON ( OSS.EMPRESA = ORC.EMPRESA AND OSS.REVENDA = ORC.REVENDA AND OSS.CONTATO = ORC.CONTATO)
                            LEFT OUTER JOIN OFI_SERVICO_OS OSO ON (OSO.EMPRESA = OSS.EMPRESA AND OSO.REVENDA = OSS.REVENDA AND OSO.CONTATO = OSS.CONTATO AND OSO.NRO_LANCAMENTO = OSS.NRO_LANCAMENTO AND OSO.NRO_SOLICITACAO = OSS.NRO_SOLICITACAO)
                            INNER JOIN OFI_SERVICO OS ON (OS.EMPRESA = OSS.EMPRESA AND OS.SERVICO  = OSS.SERVICO)
                            INNER JOIN CHE_PARAMETRO PAR ON (PAR.EMPRESA = ORC.EMPRESA AND PAR.REVENDA = ORC.REVENDA)
                            INNER JOIN GER_REVENDA REV ON (REV.EMPRESA = ORC.EMPRESA AND REV.REVENDA = ORC.REVENDA)
                        WHERE ORC.EMPRESA = :CodEmpresa AND ORC.REVENDA = :CodRevenda";

            if (cargaInicial)
            {
                if (possuiDtaCarga)
                {
                    // Initial-load window, both ends included.
                    query += " AND (ORC.DTA_ORCAMENTO BETWEEN :DataCargaInicial AND :DataInicioIntegracao)";
                }
                else
                {
                    // No lower bound: budgets before the integration start.
                    query += " AND (ORC.DTA_ORCAMENTO < :DataInicioIntegracao)";
                }
            }

            if (!cargaInicial)
                query += " AND (ORC.DTA_ORCAMENTO > :DataUltimoMovimento)";

            // Oracle cap appended to WHERE.
            if (DbContext.IsOracle())
                query += $" and {limiteRegistros}";

            // Ordered by budget date so each batch starts with its oldest budget.
            query += " ORDER BY ORC.DTA_ORCAMENTO";
            return query;
        }

        /// <summary>
        /// Sends budget headers (sta_orc) with the owner's contact data and per-budget parts and
        /// services totals. Mode selection, batching and checkpointing follow the other Transmit
        /// methods, with the budget date as the checkpoint value.
        /// </summary>
        public string TransmitirOrcamentos(DadosFabricaModel osDados)
        {
            // Fetched row count for the message.
            var result = 0;

            try
            {
                // Disabled integration throws 412 into the catch.
                if (!ValidaIntegracao(DatamartOperacoesEnum.Orcamentos))
                    throw new BeltaroException("Integração para Orçamentos não habilitada", null,
                        (int)System.Net.HttpStatusCode.PreconditionFailed);

                DateTime? dtaCargaInicial = null;
                // Replaced during an initial load.
                var dataCargaInicioIntegracao = DateTime.Now.AddDays(-1000);
                var dataTransmissao = DateTime.Now;
                var token = getToken();
                // Endpoint name for budget headers.
                var endpoint = "sta_orc";

                // Settings for Orcamentos; null is handled by the ?. accesses.
                var integradorFabrica = _gerFabricasModulo.ObterDadosOperacaoFabrica(_marca, DatamartOperacoesEnum.Orcamentos);
                // Mode fixed for the run.
                var cargaInicial = HorarioAgendadoCargaInicial(_marca, DatamartOperacoesEnum.Orcamentos);

                if (cargaInicial)
                {
                    dtaCargaInicial = integradorFabrica?.DtaCargaInicial;
                    // Falls back to the database date from ObterDataCargaInicial.
                    dataCargaInicioIntegracao = integradorFabrica?.DtaInicioIntegracao ?? ObterDataCargaInicial(osDados, DatamartOperacoesEnum.Orcamentos);
                }

                // The same two flags drive ObterDados.
                var query = ObterQueryOrcamentos(cargaInicial, dtaCargaInicial.HasValue);
                var dados = ObterDados<OrcamentoCapaModel>(DatamartOperacoesEnum.Orcamentos, query, osDados, dtaCargaInicial, dataCargaInicioIntegracao, cargaInicial);

                // An empty result sends nothing.
                if (dados.Any())
                {
                    result = dados.Count;
                    var contadorLote = 0;
                    var count = 0;

                    var listaLote = new List<OrcamentoCapaModel>();

                    foreach (var item in dados)
                    {
                        var dadosTransmissao = new DatamartDadosTransmissao
                        {
                            Token = token,
                            Endpoint = endpoint
                        };

                        // Incremental mode sends each budget on its own.
                        if (!cargaInicial)
                        {
                            dadosTransmissao.ArquivoJson = JsonConvert.SerializeObject(item, settingsJson);
                            var response = TransmitirObvavex(dadosTransmissao);

                            // Process record per send.
                            var rpFabricaModel = _gerFabricasModulo.ParseToProcessofabricaModel(osDados, dataTransmissao, (int)DatamartOperacoesEnum.Orcamentos, response.IsSuccessful, _marca);
                            _gerFabricasModulo.RegistrarProcessoFabrica(rpFabricaModel);

                            if (parametros.ApiIntegradorLog == "S")
                            {
                                // The description names the budget and its OS number.
                                var descricaoLog = $"Nro Orçamento = {item.NroOrcamento}, Nro OS = {item.NroOrdemServico}";
                                var dadosLog = ParseOrcamentosToDadoLog(osDados, token, endpoint, response, item, descricaoLog, 'D');
                                RegistrarLog(dadosLog);
                            }
                        }
                        else
                        {
                            // Initial-load buffering.
                            listaLote.Add(item);
                            contadorLote++;
                            count++;

                            // First row of each batch.
                            if (contadorLote == 1)
                            {
                                dataTransmissao = DateTime.Now;

                                // Hour-only check; DtHorarioCargaFim must have a value.
                                if (dataTransmissao.Hour < parametros.DtHorarioCargaFim.Value.Hour)
                                {
                                    // Checkpoints the budget date.
                                    var processoFabricaModel = _gerFabricasModulo.ParseToProcessoFabricaModel(_marca, osDados, item.Atualizacao, (int)DatamartOperacoesEnum.Orcamentos);
                                    _gerFabricasModulo.AtualizarDataCargaInicial(processoFabricaModel);
                                }
                            }

                            // Flushes at 1000 rows or at the end of the result.
                            if (count == dados.Count || contadorLote == 1000)
                            {
                                // Array payload with settingsJson.
                                dadosTransmissao.ArquivoJson = JsonConvert.SerializeObject(listaLote, settingsJson);
                                var response = TransmitirObvavex(dadosTransmissao);

                                foreach (var item2 in listaLote)
                                {
                                    if (parametros.ApiIntegradorLog == "S")
                                    {
                                        var descricaoLog = $"Nro Orçamento = {item2.NroOrcamento}, Nro OS = {item2.NroOrdemServico} - envio em lote";
                                        // Batch rows are logged with tag 'C' and the shared
                                        // response.
                                        var dadosLog = ParseOrcamentosToDadoLog(osDados, token, endpoint, response, item2, descricaoLog, 'C');
                                        RegistrarLog(dadosLog);
                                    }
                                }

                                // Resets the buffer and the counter.
                                listaLote.Clear();
                                contadorLote = 0;

                                // Completion flag after the last flush.
                                if (count == dados.Count)
                                    RegistrarFinalCargaInicial(DatamartOperacoesEnum.Orcamentos);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs the error with the method name.
                GravarLogErro(ParseToSisLogModel(Convert.ToInt32(parametros.Empresa), Convert.ToInt32(parametros.Revenda), EnumListaOperacoesIntegracaoDatamartObvavex.Erro, $"TransmitirOrcamentos - {ex.Message}"));
            }

            // Returns the fetched count even after an error.
            return $"StatusDescription: 200 OK,  Retorno: {result}  Orçamentos transmitidas com sucesso.";
        }

        /// <summary>
        /// Builds the budget-header query. Because it joins solicitations and service orders, one
        /// budget can appear on more than one row when several of them match.
        /// </summary>
        private string ObterQueryOrcamentos(bool cargaInicial, bool possuiDtaCarga)
        {
            var limiteRegistros = limitarBuscaSQL();

            var query = DbContext.IsSqlServer()
                ? $"SELECT {limiteRegistros}"
                : $"SELECT ";

            // TipoOS is the constant '12' and TipoCliente the constant 1. VlrPecas and VlrServicos
            // are per-solicitation sums with NULL values treated as 0, then COALESCE'd to 0 when
            // no solicitation matches. Example: two parts at 15 each plus one part with no
            // quantity give 30. Owner fields come from the current owner record, matched by
            // chassis and billing client.
            query +=
                @" ORC.NRO_ORCAMENTO AS NroOrcamento,ORC.DTA_ORCAMENTO AS Atualizacao,PAR.NUMERO_DN AS NumeroDN,REV.CNPJ AS Cnpj
	                        ,ATE.CHASSI AS Chassi,ATE.PLACA,ATE.MODELO,ATE.KILOMETRAGEM,ORC.DTA_ORCAMENTO
	                        ,CASE ORC.SITUACAO WHEN 0 THEN 'ABERTO' WHEN 1 THEN 'COMPROMETIDO' WHEN 8 THEN 'CANCELADO' WHEN 9 THEN 'ENCERRADO' END AS Situacao
	                        ,OOS.NRO_OS AS NroOrdemServico
	                        ,'12' AS TipoOS -- Tipo de Ordem de Serviço - NULL / 12 / 21 ???
	                        ,OOS.OBSERVACAO AS DescricaoOS
                            , 1 AS TipoCliente -- 1) Proprietario 2) Mecânico 3) Oficina
	                        ,PROP.CLIENTE_DOC AS ProprietarioDoc,PROP.CLIENTE_NM AS ProprietarioNome,PROP.CLIENTE_CEP AS ProprietarioCEP,PROP.CLIENTE_UF AS ProprietarioUF
	                        ,PROP.CLIENTE_CIDADE AS ProprietarioCidade,PROP.CLIENTE_END AS ProprietarioEndereco,PROP.CLIENTE_BAIRRO AS ProprietarioBairro,PROP.TELEFONE AS TelFixo
	                        ,PROP.TELEFONE AS TelComercial,PROP.CELULAR AS TelCelular,PROP.E_MAIL_CASA AS Email,COALESCE(PEC.VALOR_PEC, 0) AS VlrPecas,COALESCE(SERV.VALOR_SERV, 0) AS VlrServicos
                        FROM OFI_ORCAMENTO ORC
	                        INNER JOIN CHE_PARAMETRO PAR ON (PAR.EMPRESA = ORC.EMPRESA AND PAR.REVENDA = ORC.REVENDA)
	                        INNER JOIN GER_REVENDA REV ON (REV.EMPRESA = ORC.EMPRESA AND REV.REVENDA = ORC.REVENDA)
	                        INNER JOIN OFI_ATENDIMENTO ATE ON (ATE.EMPRESA = ORC.EMPRESA AND ATE.REVENDA = ORC.REVENDA AND ATE.CONTATO = ORC.CONTATO AND ATE.ORIGEM = 'O')
	                        LEFT OUTER  JOIN OFI_SOLICITACAO OSO ON(ORC.EMPRESA = OSO.EMPRESA AND ORC.REVENDA = OSO.REVENDA AND ORC.CONTATO = OSO.CONTATO AND ORC.NRO_ORCAMENTO = OSO.NRO_ORCAMENTO)
	                        LEFT JOIN OFI_ORDEM_SERVICO OOS ON (ATE.EMPRESA = OOS.EMPRESA AND ATE.REVENDA = OOS.REVENDA AND ATE.CONTATO = OOS.CONTATO)
	                        LEFT OUTER JOIN (SELECT OPS.EMPRESA,OPS.REVENDA,OPS.CONTATO,OPS.NRO_SOLICITACAO,SUM(COALESCE(OPS.VAL_UNITARIO, 0) * COALESCE(OPS.QUANTIDADE, 0)) VALOR_PEC
						        FROM OFI_PECA_SOLICITADA OPS WHERE OPS.EMPRESA = :CodEmpresa AND OPS.REVENDA = :CodRevenda GROUP BY OPS.EMPRESA,OPS.REVENDA,OPS.CONTATO,OPS.NRO_SOLICITACAO
					            ) PEC ON (PEC.EMPRESA = OSO.EMPRESA AND PEC.REVENDA = OSO.REVENDA AND PEC.CONTATO = OSO.CONTATO AND PEC.NRO_SOLICITACAO = OSO.NRO_SOLICITACAO)
	                            LEFT OUTER JOIN (SELECT OSS.EMPRESA,OSS.REVENDA,OSS.CONTATO,OSS.NRO_SOLICITACAO,SUM(COALESCE(OSS.VAL_UNITARIO, 0) * COALESCE(OSS.QUANTIDADE, 0)) VALOR_SERV
		                        FROM OFI_SERVICO_SOLICITADO OSS 
		                        WHERE OSS.EMPRESA = :CodEmpresa AND OSS.REVENDA = :CodRevenda
		                        GROUP BY OSS.EMPRESA,OSS.REVENDA,OSS.CONTATO,OSS.NRO_SOLICITACAO
			                    ) SERV ON (SERV.EMPRESA = OSO.EMPRESA AND SERV.REVENDA = OSO.REVENDA AND SERV.CONTATO = OSO.CONTATO AND SERV.NRO_SOLICITACAO = OSO.NRO_SOLICITACAO)  
	                        LEFT OUTER JOIN (SELECT OFP.CHASSI,FCL.CLIENTE,FCL.NOME CLIENTE_NM,
                                CASE WHEN FCL.ENDERECO_MALA = 2 THEN FCL.CEP_COBRANCA ELSE FCL.CEP_ENTREGA END CLIENTE_CEP
		                        ,CASE WHEN FCL.ENDERECO_MALA = 2 THEN FCL.UF_COBRANCA ELSE FCL.UF_ENTREGA END CLIENTE_UF
		                        ,CASE WHEN FCL.ENDERECO_MALA = 2 THEN FCL.MUNICIPIO_COBRANCA ELSE FCL.MUNICIPIO_ENTREGA END CLIENTE_CIDADE
		                        ,CASE WHEN FCL.ENDERECO_MALA = 2 THEN FCL.LOGRADOURO_COBRANCA ELSE FCL.LOGRADOURO_ENTREGA END CLIENTE_END
		                        ,CASE WHEN FCL.ENDERECO_MALA = 2 THEN FCL.BAIRRO_COBRANCA ELSE FCL.BAIRRO_ENTREGA END CLIENTE_BAIRRO
		                        ,0 CLIENTE_RES
		                        ,cast(FCL.DDD_TELEFONE AS varchar(3)) +cast(FCL.TELEFONE AS varchar(10)) TELEFONE
		                        ,cast(FCL.DDD_CELULAR AS varchar(3))+cast(FCL.CELULAR as varchar(10)) CELULAR 
		                        ,FCL.E_MAIL_CASA
		                        ,CAST(COALESCE(CAST(FPJ.CGC AS NUMERIC(14)), 0) + COALESCE(FPF.CPF, 0) AS VARCHAR(18)) CLIENTE_DOC
		                        FROM OFI_FICHA_PROPRIETARIO OFP INNER JOIN FAT_CLIENTE FCL ON (FCL.CLIENTE = OFP.CLIENTE)
		                            LEFT OUTER JOIN FAT_PESSOA_FISICA FPF ON (FCL.CLIENTE = FPF.CLIENTE)
		                            LEFT OUTER JOIN FAT_PESSOA_JURIDICA FPJ ON (FCL.CLIENTE = FPJ.CLIENTE)
			                    WHERE OFP.PROPRIETARIO_ATUAL = 'S') PROP 
				                ON (ATE.CHASSI = PROP.CHASSI) AND (ATE.CLIENTE_FATURAMENTO = PROP.CLIENTE)
                        WHERE ORC.EMPRESA = :CodEmpresa AND ORC.REVENDA = :CodRevenda ";

            if (cargaInicial)
            {
                if (possuiDtaCarga)
                {
                    // Initial-load window on the budget date.
                    query += " AND (ORC.DTA_ORCAMENTO BETWEEN :DataCargaInicial AND :DataInicioIntegracao)";
                }
                else
                {
                    // No lower bound: budgets before the integration start.
                    query += " AND (ORC.DTA_ORCAMENTO < :DataInicioIntegracao)";
                }
            }

            if (!cargaInicial)
                query += " AND  ORC.DTA_ORCAMENTO >= :DataUltimoMovimento ";

            // Oracle cap appended to WHERE.
            if (DbContext.IsOracle())
                query += $" and {limiteRegistros}";

            // Ascending budget date for the batch checkpoint.
            query += " ORDER BY ORC.DTA_ORCAMENTO ASC";
            return query;
        }

        /// <summary>
        /// Packages a budget row for RegistrarLog; the NumeroOrdemServico field receives the budget
        /// number.
        /// </summary>
        private DadosLogObvavexModel ParseOrcamentosToDadoLog(DadosFabricaModel osDados, string token, string endpoint,
            RestSharp.IRestResponse response, OrcamentoCapaModel item, string descricaoLog, char tipoLog)
        {
            return new DadosLogObvavexModel()
            {
                Empresa = osDados.Empresa,
                Revenda = osDados.Revenda,
                Operacao = DatamartOperacoesEnum.Orcamentos,
                OperacaoLog = EnumListaOperacoesIntegracaoDatamartObvavex.Orcamentos,
                Token = token,
                EndPoint = endpoint,
                ResultadoEnvio = response,
                DescricaoLog = descricaoLog,
                CargaInicial = tipoLog,
                Json = JsonConvert.SerializeObject(item),
                NumeroOrdemServico = item.NroOrcamento
            };
        }

        /// <summary>
        /// Combines the base-class schedule check with the stored flag: an initial load runs only
        /// inside the scheduled window and only until CargaInicialEnviada reports it as sent for
        /// this brand and operation.
        /// </summary>
        private bool HorarioAgendadoCargaInicial(string marca, DatamartOperacoesEnum operacao)
        {
            return HorarioAgendado() && !_gerFabricasModulo.CargaInicialEnviada(marca, (int)operacao);
        }

        /// <summary>
        /// Runs a builder's query with the parameter object matching its placeholders. Initial load
        /// with a start date binds both window dates, initial load without one binds only the upper
        /// bound, and an incremental run binds the last movement date read from GerFabricasModulo.
        /// The company and branch from osDados are always bound.
        /// </summary>
        private List<T> ObterDados<T>(DatamartOperacoesEnum operacao, string query, DadosFabricaModel osDados, DateTime? dtInicioCarga, DateTime dtCargaInicioIntegracao, bool cargaInicial) where T : class
        {
            List<T> dados;

            // Must match the builders' possuiDtaCarga branch, which writes the BETWEEN on
            // :DataCargaInicial and :DataInicioIntegracao.
            if (cargaInicial && dtInicioCarga.HasValue)
            {
                dados = DbContext.ObterLista<T>(query,
                    new
                    {
                        CodEmpresa = osDados.Empresa,
                        CodRevenda = osDados.Revenda,
                        DataCargaInicial = dtInicioCarga.Value,
                        DataInicioIntegracao = dtCargaInicioIntegracao
                    });

            }
            else if (cargaInicial)
            {
                // Matches the builders' '<' or '>' filter, which uses only :DataInicioIntegracao.
                dados = DbContext.ObterLista<T>(query,
                    new
                    {
                        CodEmpresa = osDados.Empresa,
                        CodRevenda = osDados.Revenda,
                        DataInicioIntegracao = dtCargaInicioIntegracao
                    });
            }
            else
            {
                // Reads the last movement date for this operation and branch; it fills
                // :DataUltimoMovimento in the incremental filters.
                var dataUltimoMovimento = _gerFabricasModulo.ObterDataUltimaMovimentacao("CHE", (int)operacao, osDados.Empresa, osDados.Revenda);
                dados = DbContext.ObterLista<T>(query,
                    new
                    {
                        CodEmpresa = osDados.Empresa,
                        CodRevenda = osDados.Revenda,
                        DataUltimoMovimento = dataUltimoMovimento
                    });
            }

            // Returns whatever DbContext.ObterLista produced for the chosen parameter set.
            return dados;
        }

        /// <summary>
        /// Writes the two log records for one sent row: a request log through SisLog and a process
        /// log through RegistrarProcessoObvavex. ResultadoEnvio must not be null, since its
        /// StatusCode and Content are read here.
        /// </summary>
        private void RegistrarLog(DadosLogObvavexModel dadosLogObvavex)
        {
            // The SisLog entry carries the company, branch, operation and description.
            var sisLogModel = ParseToSisLogModel(dadosLogObvavex.Empresa, dadosLogObvavex.Revenda, dadosLogObvavex.OperacaoLog, dadosLogObvavex.DescricaoLog);
            // Headers are rebuilt from the token, so the logged request shows the same
            // authorization that was sent.
            var headers = GetHeaders(dadosLogObvavex.Token);
            // The request is logged as a POST to ApiIntegradorUrl/endpoint/, with the row's
            // default-serialized Json and the response body; the status code is the numeric value
            // of the response's StatusCode.
            SisLogSingleton.GravarLogRequisicaoAsync(sisLogModel, RestSharp.Method.POST, headers,
                (int)dadosLogObvavex.ResultadoEnvio.StatusCode, $"{parametros.ApiIntegradorUrl}/{dadosLogObvavex.EndPoint}/",
                dadosLogObvavex.Json, dadosLogObvavex.ResultadoEnvio.Content);

            // Process log entry: the OS number (or 0), the description and the 'D' or 'C' tag.
            var logModel = new LogProcessoObvavexModel
            {
                NumeroOrdemServico = dadosLogObvavex.NumeroOrdemServico,
                CampoString = dadosLogObvavex.DescricaoLog,
                CargaInicial = dadosLogObvavex.CargaInicial
            };
           


            // A fresh DadosFabricaModel is built from the log data, so only Empresa and Revenda
            // are set on it.
            var processosObvavexModel = ParseProcessosObvavexModel(new DadosFabricaModel { Empresa = dadosLogObvavex.Empresa, Revenda = dadosLogObvavex.Revenda },
                dadosLogObvavex.Operacao, logModel, dadosLogObvavex.ResultadoEnvio);

            // Persists the process entry through the base class.
            RegistrarProcessoObvavex(processosObvavexModel);
        }

        /// <summary>
        /// Finds a fallback upper bound for an initial load when the configuration lacks
        /// DtaInicioIntegracao. Each case selects one date column with the same joins as the
        /// operation's main query. Most cases order ascending, so the first row is the oldest date;
        /// the first row becomes the result, or now minus 2000 days when there is none.
        /// </summary>
        private DateTime ObterDataCargaInicial(DadosFabricaModel osDados, DatamartOperacoesEnum tipoOperacao)
        {
            var query = string.Empty;
            // One query per operation. An operation without a case leaves query as string.Empty,
            // which is then passed to QueryFirst as it is.
            switch (tipoOperacao)
            {
                // Requisition dates of service-order parts, oldest first.
                case DatamartOperacoesEnum.OSPecas:
                    query = @"SELECT PR.DTA_REQUISICAO AS DtCargaInicial FROM OFI_ORDEM_SERVICO OOS
                            INNER JOIN GER_REVENDA GER ON (GER.EMPRESA = OOS.EMPRESA AND GER.REVENDA = OOS.REVENDA)
                            INNER JOIN OFI_ATENDIMENTO OFA ON (OFA.EMPRESA = OOS.EMPRESA AND OFA.REVENDA = OOS.REVENDA AND OFA.CONTATO = OOS.CONTATO AND OFA.ORIGEM = 'O')
                            INNER JOIN OFI_PECA_OS OPO ON (OPO.EMPRESA = OOS.EMPRESA AND OPO.REVENDA = OOS.REVENDA AND OPO.CONTATO = OOS.CONTATO AND OPO.NRO_OS = OOS.NRO_OS)
                            INNER JOIN PEC_ITEM_ESTOQUE PIE ON (PIE.EMPRESA = OPO.EMPRESA AND PIE.ITEM_ESTOQUE = OPO.ITEM_ESTOQUE)
                            INNER JOIN PEC_ROMANEIO PR ON (PR.EMPRESA = OPO.EMPRESA AND PR.REVENDA = OPO.REVENDA AND PR.CONTATO = OPO.CONTATO AND PR.NRO_LANCAMENTO = OPO.NRO_LANCAMENTO)
                            LEFT JOIN CHE_PARAMETRO CHE ON (CHE.EMPRESA = OOS.EMPRESA AND CHE.REVENDA = OOS.REVENDA)
                            WHERE OOS.EMPRESA = :CodEmpresa AND OOS.REVENDA = :CodRevenda ORDER BY PR.DTA_REQUISICAO ASC";
                    break;
                // A UNION of service start and cancellation dates. It has no ORDER BY, so which
                // date comes first is up to the database.
                case DatamartOperacoesEnum.Servicos:
                    query = @"SELECT OSO.DTA_INICIO_SERVICO AS DtCargaInicial FROM OFI_ORDEM_SERVICO OOS
                                INNER JOIN GER_REVENDA GER ON (GER.EMPRESA = OOS.EMPRESA AND GER.REVENDA = OOS.REVENDA)
                                INNER JOIN OFI_ATENDIMENTO OFA ON (OFA.EMPRESA = OOS.EMPRESA AND OFA.REVENDA = OOS.REVENDA AND OFA.CONTATO = OOS.CONTATO AND OFA.ORIGEM = 'O')
                                INNER JOIN OFI_SERVICO_OS OSO ON (OSO.EMPRESA = OOS.EMPRESA AND OSO.REVENDA = OOS.REVENDA AND OSO.CONTATO = OOS.CONTATO AND OSO.NRO_OS = OOS.NRO_OS)
                                INNER JOIN OFI_SERVICO SER ON (SER.EMPRESA = OSO.EMPRESA AND SER.SERVICO = OSO.SERVICO)
                                INNER JOIN OFI_MAODEOBRA OMO ON (OMO.EMPRESA = SER.EMPRESA AND OMO.MAODEOBRA = SER.MAODEOBRA)
	                            LEFT JOIN CHE_PARAMETRO CHE ON (CHE.EMPRESA = OOS.EMPRESA AND CHE.REVENDA = OOS.REVENDA)
                            WHERE OOS.EMPRESA = :CodEmpresa AND OOS.REVENDA = :CodRevenda 
                        UNION
                            SELECT OSO.DTA_CANCELAMENTO DtCargaInicial FROM OFI_ORDEM_SERVICO OOS
                                INNER JOIN GER_REVENDA GER ON (GER.EMPRESA = OOS.EMPRESA AND GER.REVENDA = OOS.REVENDA)
                                INNER JOIN OFI_ATENDIMENTO OFA ON (OFA.EMPRESA = OOS.EMPRESA AND OFA.REVENDA = OOS.REVENDA AND OFA.CONTATO = OOS.CONTATO AND OFA.ORIGEM = 'O')
                                INNER JOIN OFI_SERVICO_CANCELADO_OS OSO ON (OSO.EMPRESA = OOS.EMPRESA AND OSO.REVENDA = OOS.REVENDA AND OSO.NRO_OS = OOS.NRO_OS)
                                INNER JOIN OFI_SERVICO SER ON (SER.EMPRESA = OSO.EMPRESA AND SER.SERVICO = OSO.SERVICO)
                                INNER JOIN OFI_MAODEOBRA OMO ON (OMO.EMPRESA = SER.EMPRESA AND OMO.MAODEOBRA = SER.MAODEOBRA)
                	            LEFT JOIN CHE_PARAMETRO CHE ON (CHE.EMPRESA = OOS.EMPRESA AND CHE.REVENDA = OOS.REVENDA)
                            WHERE OOS.EMPRESA = :CodEmpresa AND OOS.REVENDA = :CodRevenda";
                    break;
                // Last-change dates of service orders, with the same joins as the main query.
                case DatamartOperacoesEnum.OrdemServico:
                    // Concatenation operator for the phone columns inside this query, chosen per
                    // engine as in ObterQueryOrdemServico.
                    var strConcat = DbContext.IsOracle() ? "||" : "+";
                    query = $@"SELECT OFS.DTA_ULTIMA_ALTERACAO As DtCargaInicial FROM OFI_ORDEM_SERVICO OFS
	                            INNER JOIN OFI_ATENDIMENTO OA ON (OA.EMPRESA = OFS.EMPRESA AND OA.REVENDA = OFS.REVENDA AND OA.CONTATO = OFS.CONTATO)
	                            INNER JOIN OFI_CATEGORIA_OS OCO ON (OCO.EMPRESA = OFS.EMPRESA AND OCO.REVENDA = OFS.REVENDA AND OCO.CATEGORIA_OS = OFS.CATEGORIA_OS)
	                            INNER JOIN OFI_PARAMETRO OPA ON (OPA.EMPRESA = OFS.EMPRESA AND OPA.REVENDA = OFS.REVENDA)
	                            INNER JOIN CHE_PARAMETRO PAR ON (PAR.EMPRESA = OFS.EMPRESA AND PAR.REVENDA = OFS.REVENDA)
	                            INNER JOIN GER_REVENDA REV ON (REV.EMPRESA = OFS.EMPRESA AND REV.REVENDA = OFS.REVENDA)
	                            LEFT OUTER JOIN (SELECT EMPRESA,REVENDA,CONTATO,NRO_ORCAMENTO FROM OFI_ORCAMENTO WHERE SITUACAO <> 8) OOR 
		                            ON (OFS.EMPRESA = OOR.EMPRESA AND OFS.REVENDA = OOR.REVENDA AND OFS.CONTATO = OOR.CONTATO)
	                            LEFT OUTER JOIN (SELECT EMPRESA,REVENDA,CONTATO,COUNT(ITEM_ESTOQUE) QTD_ITENS_PENDENTES FROM OFI_PECA_PENDENTE 
		                            WHERE TIPO_PROVIDENCIA <= 7 GROUP BY EMPRESA,REVENDA,CONTATO) OPP 
			                        ON (OFS.EMPRESA = OPP.EMPRESA AND OFS.REVENDA = OPP.REVENDA AND OFS.CONTATO = OPP.CONTATO)
	                            LEFT OUTER JOIN (SELECT EMPRESA,REVENDA,NRO_OS,sum((VAL_UNITARIO * QUANTIDADE) - COALESCE(VAL_DESCONTO, 0)) VALOR_PECAS
		                            FROM OFI_PECA_OS GROUP BY EMPRESA ,REVENDA,NRO_OS) OPO 
			                            ON (OFS.EMPRESA = OPO.EMPRESA AND OFS.REVENDA = OPO.REVENDA AND OFS.NRO_OS = OPO.NRO_OS)
	                            LEFT OUTER JOIN (SELECT EMPRESA,REVENDA,NRO_OS,sum((VAL_SERVICO * QUANTIDADE) - COALESCE(VAL_DESCONTO, 0)) VALOR_SERVICOS
		                            FROM OFI_SERVICO_OS GROUP BY EMPRESA,REVENDA,NRO_OS) OSO 
			                            ON (OFS.EMPRESA = OSO.EMPRESA AND OFS.REVENDA = OSO.REVENDA AND OFS.NRO_OS = OSO.NRO_OS)
	                            LEFT OUTER JOIN FAT_VENDEDOR VND ON (VND.EMPRESA = OA.EMPRESA AND VND.REVENDA = OA.REVENDA AND VND.VENDEDOR = OA.VENDEDOR)
	                            LEFT OUTER JOIN (
		                            SELECT OAT.CHASSI, FTC.CLIENTE, OAT.EMPRESA, OAT.REVENDA, OAT.CONTATO, FTC.NOME CONDUTOR_NM,
			                            CASE WHEN FTC.ENDERECO_MALA = 2 THEN FTC.CEP_COBRANCA ELSE FTC.CEP_ENTREGA END CONDUTOR_CEP
			                            ,CASE WHEN FTC.ENDERECO_MALA = 2 THEN FTC.UF_COBRANCA ELSE FTC.UF_ENTREGA END CONDUTOR_UF
			                            ,CASE WHEN FTC.ENDERECO_MALA = 2 THEN FTC.MUNICIPIO_COBRANCA ELSE FTC.MUNICIPIO_ENTREGA END CONDUTOR_CIDADE
			                            ,CASE WHEN FTC.ENDERECO_MALA = 2 THEN FTC.LOGRADOURO_COBRANCA ELSE FTC.LOGRADOURO_ENTREGA END CONDUTOR_END
			                            ,CASE WHEN FTC.ENDERECO_MALA = 2 THEN FTC.BAIRRO_COBRANCA ELSE FTC.BAIRRO_ENTREGA END CONDUTOR_BAIRRO
			                            ,0 CONDUTOR_RES 
                                        ,cast(FTC.DDD_TELEFONE AS varchar(3)) {strConcat} cast(FTC.TELEFONE as varchar(10)) TELEFONE
			                            ,cast(FTC.DDD_CELULAR AS varchar(3)) {strConcat} cast(FTC.CELULAR as varchar(10)) CELULAR
                                        ,FTC.E_MAIL_CASA E_MAIL_CASA
			                            ,CAST(COALESCE(CAST(FPJ.CGC AS NUMERIC(14)), 0) + COALESCE(FPF.CPF, 0) AS VARCHAR(18)) CONDUTOR_DOC
			                            FROM FAT_CLIENTE FTC
				                            INNER JOIN OFI_ATENDIMENTO OAT ON (FTC.CLIENTE = OAT.CLIENTE_CONDUTOR)
				                            LEFT OUTER JOIN FAT_PESSOA_FISICA FPF ON (FTC.CLIENTE = FPF.CLIENTE)
				                            LEFT OUTER JOIN FAT_PESSOA_JURIDICA FPJ ON (FTC.CLIENTE = FPJ.CLIENTE)
			                            WHERE FTC.CLIENTE = OAT.CLIENTE_CONDUTOR) COND ON (OA.CHASSI = COND.CHASSI AND COND.EMPRESA = OA.EMPRESA AND COND.REVENDA = OA.REVENDA AND COND.CONTATO = OA.CONTATO)
	                            LEFT OUTER JOIN (SELECT OFP.CHASSI,FCL.CLIENTE,FCL.NOME CLIENTE_NM,CASE WHEN FCL.ENDERECO_MALA = 2
				                        THEN FCL.CEP_COBRANCA ELSE FCL.CEP_ENTREGA END CLIENTE_CEP
		                            ,CASE WHEN FCL.ENDERECO_MALA = 2 THEN FCL.UF_COBRANCA ELSE FCL.UF_ENTREGA END CLIENTE_UF
		                            ,CASE WHEN FCL.ENDERECO_MALA = 2 THEN FCL.MUNICIPIO_COBRANCA ELSE FCL.MUNICIPIO_ENTREGA END CLIENTE_CIDADE
		                            ,CASE WHEN FCL.ENDERECO_MALA = 2 THEN FCL.LOGRADOURO_COBRANCA ELSE FCL.LOGRADOURO_ENTREGA END CLIENTE_END
		                            ,CASE WHEN FCL.ENDERECO_MALA = 2 THEN FCL.BAIRRO_COBRANCA ELSE FCL.BAIRRO_ENTREGA END CLIENTE_BAIRRO
		                            ,0 CLIENTE_RES
                                    ,cast(FCL.DDD_TELEFONE AS varchar(3)) {strConcat} cast(FCL.TELEFONE AS varchar(10)) TELEFONE
		                            ,cast(FCL.DDD_CELULAR AS varchar(3)) {strConcat} cast(FCL.CELULAR as varchar(10)) CELULAR
                                    ,FCL.E_MAIL_CASA
		                            ,CAST(COALESCE(CAST(FPJ.CGC AS NUMERIC(14)), 0) + COALESCE(FPF.CPF, 0) AS VARCHAR(18)) CLIENTE_DOC
		                            FROM OFI_FICHA_PROPRIETARIO OFP INNER JOIN FAT_CLIENTE FCL ON (FCL.CLIENTE = OFP.CLIENTE)
		                            LEFT OUTER JOIN FAT_PESSOA_FISICA FPF ON (FCL.CLIENTE = FPF.CLIENTE)
		                            LEFT OUTER JOIN FAT_PESSOA_JURIDICA FPJ ON (FCL.CLIENTE = FPJ.CLIENTE)
			                            WHERE OFP.PROPRIETARIO_ATUAL = 'S') PROP ON (OA.CHASSI = PROP.CHASSI) AND (OA.CLIENTE_FATURAMENTO = PROP.CLIENTE)
	                                LEFT OUTER JOIN (select EMPRESA, REVENDA, NRO_OS, DATA FROM OFI_IMPRESSOES_OS oio1 
						                        WHERE OIO1.ID = (SELECT MAX(ID)
                                                FROM OFI_IMPRESSOES_OS oio2
                                                WHERE OIO2.EMPRESA = OIO1.EMPRESA AND OIO2.REVENDA = OIO1.REVENDA AND OIO2.NRO_OS  = OIO1.NRO_OS GROUP BY  OIO2.EMPRESA, OIO2.REVENDA, OIO2.NRO_OS)) OIO 
							                        ON (OFS.EMPRESA = OIO.EMPRESA AND OFS.REVENDA = OIO.REVENDA AND OFS.NRO_OS = OIO.NRO_OS)
                                WHERE OFS.EMPRESA = :CodEmpresa AND OFS.REVENDA = :CodRevenda ORDER BY OFS.DTA_ULTIMA_ALTERACAO	ASC";
                    break;
                // Last-change dates of stock items, oldest first.
                case DatamartOperacoesEnum.EstoquePecas:
                    query = $@"SELECT IIE.DTA_ULTIMA_ALTERACAO AS DtCargaInicial FROM ITC_ITEM_ESTOQUE  IIE 
                        INNER JOIN CHE_PARAMETRO PAR ON (PAR.EMPRESA = IIE.EMPRESA AND PAR.REVENDA = IIE.REVENDA)
                     WHERE IIE.EMPRESA = :CodEmpresa AND IIE.REVENDA = :CodRevenda ORDER BY IIE.DTA_ULTIMA_ALTERACAO ASC";
                    break;
                // Start dates of finished labor entries with an OS, ordered by start date and CPF.
                case DatamartOperacoesEnum.OSApontamentos:
                    query = $@"select CCC.DTA_INICIO AS DtCargaInicial from OFI_CDT CCC
                            inner join CHE_PARAMETRO CP on (CP.EMPRESA = CCC.EMPRESA and CP.REVENDA = CCC.REVENDA)
                            inner join GER_REVENDA GR on (GR.EMPRESA = CP.EMPRESA and GR.REVENDA = CP.REVENDA)
                            inner join OFI_MECANICO OM on (OM.EMPRESA = CCC.EMPRESA and OM.REVENDA = CCC.REVENDA and OM.MECANICO = CCC.MECANICO)
                            inner join OFI_SECAO OS on (OS.EMPRESA = OM.EMPRESA and OS.REVENDA = OM.REVENDA and OS.SECAO_OFICINA = OM.SECAO_OFICINA)
                            inner join GER_USUARIO GU on (GU.USUARIO = OM.USUARIO)
                            left outer join OFI_SERVICO SER on (SER.EMPRESA = CCC.EMPRESA and SER.SERVICO = CCC.SERVICO)
                            left outer join OFI_MAODEOBRA MO on (MO.EMPRESA = SER.EMPRESA and MO.MAODEOBRA = SER.MAODEOBRA)
                            left outer join OFI_ORDEM_SERVICO OOS on (OOS.EMPRESA = CCC.EMPRESA and OOS.REVENDA = CCC.REVENDA and OOS.NRO_OS = CCC.NRO_OS)
                            left outer join OFI_ATENDIMENTO OA on (OA.EMPRESA = OOS.EMPRESA and OA.REVENDA = OOS.REVENDA and OA.CONTATO = OOS.CONTATO)
                        WHERE CCC.EMPRESA = :CodEmpresa and CCC.REVENDA = :CodRevenda and CCC.SITUACAO = 'F' and CCC.NRO_OS is not null
                        order by CCC.DTA_INICIO, GU.CPF";
                    break;
                // Budget dates from both the workshop and counter halves, combined with UNION ALL.
                case DatamartOperacoesEnum.OrcamentoPecas:
                    query = $@"SELECT ORC.DTA_ORCAMENTO AS DtCargaInicial
                              FROM OFI_ORCAMENTO ORC
                                INNER JOIN OFI_ATENDIMENTO ATE ON (ATE.EMPRESA = ORC.EMPRESA AND ATE.REVENDA = ORC.REVENDA AND ATE.CONTATO = ORC.CONTATO AND ATE.ORIGEM = 'O')
                                INNER JOIN OFI_PECA_SOLICITADA OPS ON (OPS.EMPRESA = ORC.EMPRESA AND OPS.REVENDA = ORC.REVENDA AND OPS.CONTATO = ORC.CONTATO)
                                LEFT OUTER JOIN OFI_PECA_OS OPO ON (OPO.EMPRESA = OPS.EMPRESA AND OPO.REVENDA = OPS.REVENDA AND OPO.CONTATO = OPS.CONTATO AND OPO.NRO_LANCAMENTO = OPS.NRO_LANCAMENTO AND OPO.NRO_SOLICITACAO = OPS.NRO_SOLICITACAO)
                                INNER JOIN PEC_ITEM_ESTOQUE PIE ON (PIE.EMPRESA = OPS.EMPRESA AND PIE.ITEM_ESTOQUE = OPS.ITEM_ESTOQUE)
                                INNER JOIN CHE_PARAMETRO PAR ON (PAR.EMPRESA = ORC.EMPRESA AND PAR.REVENDA = ORC.REVENDA)
                                INNER JOIN GER_REVENDA REV ON (REV.EMPRESA = ORC.EMPRESA AND REV.REVENDA = ORC.REVENDA)
                            WHERE ORC.EMPRESA = :CodEmpresa AND ORC.REVENDA = :CodRevenda  
                        UNION ALL
                            SELECT ORC.DTA_ORCAMENTO AS DtCargaInicial
	                        FROM OFI_ORCAMENTO ORC
                                INNER JOIN CHE_PARAMETRO PAR ON (PAR.EMPRESA = ORC.EMPRESA AND PAR.REVENDA = ORC.REVENDA)
                                INNER JOIN PEC_PECA_BALCAO PPB ON (PPB.EMPRESA = ORC.EMPRESA AND PPB.REVENDA = ORC.REVENDA AND PPB.ATENDE_BALCAO = ORC.CONTATO)
                                INNER JOIN PEC_ITEM_ESTOQUE PIE ON (PIE.EMPRESA = PPB.EMPRESA AND PIE.ITEM_ESTOQUE = PPB.ITEM_ESTOQUE)
                                INNER JOIN GER_REVENDA REV ON (REV.EMPRESA = PPB.EMPRESA AND REV.REVENDA = PPB.REVENDA)
                                INNER JOIN OFI_ATENDIMENTO ATE ON (ATE.EMPRESA = ORC.EMPRESA AND ATE.REVENDA = ORC.REVENDA AND ATE.CONTATO = ORC.CONTATO AND ATE.ORIGEM = 'P')
                            WHERE ORC.EMPRESA = :CodEmpresa AND ORC.REVENDA = :CodRevenda 
                            ORDER BY ORC.DTA_ORCAMENTO ASC, ORC.NRO_ORCAMENTO ASC";
                    break;
                // Processing dates of incoming vehicle movements, oldest first.
                case DatamartOperacoesEnum.EstoqueVeiculos:
                    query = $@"SELECT FMC.DTA_PROCESSAMENTO DtCargaInicial 
                              FROM FAT_MOVIMENTO_CAPA FMC
                                INNER JOIN CHE_PARAMETRO PAR ON (PAR.EMPRESA = FMC.EMPRESA AND  PAR.REVENDA = FMC.REVENDA)
                                INNER JOIN (SELECT FMV1.EMPRESA,FMV1.REVENDA,FMV1.NUMERO_NOTA_FISCAL,FMV1.SERIE_NOTA_FISCAL,FMV1.CONTADOR,FMV1.TIPO_TRANSACAO
                                    ,FMV1.VEICULO,VVE.CHASSI FROM FAT_MOVIMENTO_VEICULO FMV1 INNER JOIN VEI_VEICULO VVE ON (FMV1.EMPRESA = VVE.EMPRESA 
                                    AND FMV1.REVENDA = VVE.REVENDA_ORIGEM AND FMV1.VEICULO = VVE.VEICULO)
			                        ) FMV ON (FMC.EMPRESA = FMV.EMPRESA AND FMC.EMPRESA = FMV.REVENDA AND FMC.NUMERO_NOTA_FISCAL = FMV.NUMERO_NOTA_FISCAL 
                                    AND FMC.SERIE_NOTA_FISCAL = FMV.SERIE_NOTA_FISCAL AND FMC.TIPO_TRANSACAO = FMV.TIPO_TRANSACAO AND FMC.CONTADOR = FMV.CONTADOR)
		                        INNER JOIN GER_REVENDA GER ON (GER.EMPRESA = FMC.EMPRESA AND GER.REVENDA = FMC.REVENDA)
                                INNER JOIN FAT_TIPO_TRANSACAO FTT ON (FTT.TIPO_TRANSACAO = FMV.TIPO_TRANSACAO AND FTT.TIPO = 'E' AND FTT.SUBTIPO_TRANSACAO = 'N')
                                INNER JOIN VEI_VEICULO VEI ON (VEI.EMPRESA = FMV.EMPRESA AND VEI.CHASSI = FMV.CHASSI AND VEI.VEICULO = FMV.VEICULO)
                                INNER JOIN OFI_FICHA_SEGUIMENTO OFS ON (OFS.EMPRESA = VEI.EMPRESA AND OFS.CHASSI = VEI.CHASSI)
                                INNER JOIN VEI_MODELO VM ON (VM.EMPRESA = OFS.EMPRESA AND VM.MODELO = OFS.MODELO)
                                INNER JOIN VEI_SITUACAO SIT ON (SIT.EMPRESA = VEI.EMPRESA AND SIT.SITUACAO = VEI.SITUACAO AND SIT.LOCALIZACAO = 'E')
                            WHERE FMC.EMPRESA = :CodEmpresa AND FMC.REVENDA = :CodRevenda ORDER BY FMC.DTA_PROCESSAMENTO ASC";
                    break;
                // Budget dates of workshop budgets with requested services.
                case DatamartOperacoesEnum.OrcamentoServicos:
                    query = $@"SELECT ORC.DTA_ORCAMENTO AS DtCargaInicial 
                            FROM OFI_ORCAMENTO ORC 
                                INNER JOIN OFI_ATENDIMENTO ATE ON (ATE.EMPRESA = ORC.EMPRESA AND ATE.REVENDA = ORC.REVENDA AND ATE.CONTATO = ORC.CONTATO AND ATE.ORIGEM = 'O')
                            INNER JOIN OFI_SERVICO_SOLICITADO OSS ON ( OSS.EMPRESA = ORC.EMPRESA AND OSS.REVENDA = ORC.REVENDA AND OSS.CONTATO = ORC.CONTATO)
                            LEFT OUTER JOIN OFI_SERVICO_OS OSO ON (OSO.EMPRESA = OSS.EMPRESA AND OSO.REVENDA = OSS.REVENDA AND OSO.CONTATO = OSS.CONTATO AND OSO.NRO_LANCAMENTO = OSS.NRO_LANCAMENTO AND OSO.NRO_SOLICITACAO = OSS.NRO_SOLICITACAO)
                            INNER JOIN OFI_SERVICO OS ON (OS.EMPRESA = OSS.EMPRESA AND OS.SERVICO  = OSS.SERVICO)
                            INNER JOIN CHE_PARAMETRO PAR ON (PAR.EMPRESA = ORC.EMPRESA AND PAR.REVENDA = ORC.REVENDA)
                            INNER JOIN GER_REVENDA REV ON (REV.EMPRESA = ORC.EMPRESA AND REV.REVENDA = ORC.REVENDA)
                        WHERE ORC.EMPRESA = :CodEmpresa AND ORC.REVENDA = :CodRevenda ORDER BY ORC.DTA_ORCAMENTO ASC";
                    break;
                // Budget dates of workshop budgets that have a solicitation, excluding SITUACAO 8.
                case DatamartOperacoesEnum.Orcamentos:
                    query = $@"SELECT ORC.DTA_ORCAMENTO AS DtCargaInicial
                        FROM OFI_ORCAMENTO ORC
	                        INNER JOIN CHE_PARAMETRO PAR ON (PAR.EMPRESA = ORC.EMPRESA AND PAR.REVENDA = ORC.REVENDA)
	                        INNER JOIN GER_REVENDA REV ON (REV.EMPRESA = ORC.EMPRESA AND REV.REVENDA = ORC.REVENDA)
	                        INNER JOIN OFI_ATENDIMENTO ATE ON (ATE.EMPRESA = ORC.EMPRESA AND ATE.REVENDA = ORC.REVENDA AND ATE.CONTATO = ORC.CONTATO AND ATE.ORIGEM = 'O')
	                        INNER JOIN OFI_SOLICITACAO OSO ON (ORC.EMPRESA = OSO.EMPRESA AND ORC.REVENDA = OSO.REVENDA AND ORC.CONTATO = OSO.CONTATO AND ORC.NRO_ORCAMENTO = OSO.NRO_ORCAMENTO AND ORC.SITUACAO <> 8)
	                        LEFT JOIN OFI_ORDEM_SERVICO OOS ON (ATE.EMPRESA = OOS.EMPRESA AND ATE.REVENDA = OOS.REVENDA AND ATE.CONTATO = OOS.CONTATO)
	                        LEFT OUTER JOIN (SELECT OPS.EMPRESA,OPS.REVENDA,OPS.CONTATO,OPS.NRO_SOLICITACAO,SUM(COALESCE(OPS.VAL_UNITARIO, 0) * COALESCE(OPS.QUANTIDADE, 0)) VALOR_PEC
						        FROM OFI_PECA_SOLICITADA OPS WHERE OPS.EMPRESA = 1 AND OPS.REVENDA = 1 GROUP BY OPS.EMPRESA,OPS.REVENDA,OPS.CONTATO,OPS.NRO_SOLICITACAO
					            ) PEC ON (PEC.EMPRESA = OSO.EMPRESA AND PEC.REVENDA = OSO.REVENDA AND PEC.CONTATO = OSO.CONTATO AND PEC.NRO_SOLICITACAO = OSO.NRO_SOLICITACAO)
	                            LEFT OUTER JOIN (SELECT OSS.EMPRESA,OSS.REVENDA,OSS.CONTATO,OSS.NRO_SOLICITACAO,SUM(COALESCE(OSS.VAL_UNITARIO, 0) * COALESCE(OSS.QUANTIDADE, 0)) VALOR_SERV
		                        FROM OFI_SERVICO_SOLICITADO OSS 
		                        WHERE OSS.EMPRESA = :CodEmpresa AND OSS.REVENDA = :CodRevenda
		                        GROUP BY OSS.EMPRESA,OSS.REVENDA,OSS.CONTATO,OSS.NRO_SOLICITACAO
			                    ) SERV ON (SERV.EMPRESA = OSO.EMPRESA AND SERV.REVENDA = OSO.REVENDA AND SERV.CONTATO = OSO.CONTATO AND SERV.NRO_SOLICITACAO = OSO.NRO_SOLICITACAO)  
	                            LEFT OUTER JOIN (SELECT OFP.CHASSI,FCL.CLIENTE,FCL.NOME CLIENTE_NM,
                                CASE WHEN FCL.ENDERECO_MALA = 2 THEN FCL.CEP_COBRANCA ELSE FCL.CEP_ENTREGA END CLIENTE_CEP
		                        ,CASE WHEN FCL.ENDERECO_MALA = 2 THEN FCL.UF_COBRANCA ELSE FCL.UF_ENTREGA END CLIENTE_UF
		                        ,CASE WHEN FCL.ENDERECO_MALA = 2 THEN FCL.MUNICIPIO_COBRANCA ELSE FCL.MUNICIPIO_ENTREGA END CLIENTE_CIDADE
		                        ,CASE WHEN FCL.ENDERECO_MALA = 2 THEN FCL.LOGRADOURO_COBRANCA ELSE FCL.LOGRADOURO_ENTREGA END CLIENTE_END
		                        ,CASE WHEN FCL.ENDERECO_MALA = 2 THEN FCL.BAIRRO_COBRANCA ELSE FCL.BAIRRO_ENTREGA END CLIENTE_BAIRRO
		                        ,0 CLIENTE_RES
		                        ,cast(FCL.DDD_TELEFONE AS varchar(3)) +cast(FCL.TELEFONE AS varchar(10)) TELEFONE
		                        ,cast(FCL.DDD_CELULAR AS varchar(3))+cast(FCL.CELULAR as varchar(10)) CELULAR 
		                        ,FCL.E_MAIL_CASA
		                        ,CAST(COALESCE(CAST(FPJ.CGC AS NUMERIC(14)), 0) + COALESCE(FPF.CPF, 0) AS VARCHAR(18)) CLIENTE_DOC
		                        FROM OFI_FICHA_PROPRIETARIO OFP INNER JOIN FAT_CLIENTE FCL ON (FCL.CLIENTE = OFP.CLIENTE)
		                            LEFT OUTER JOIN FAT_PESSOA_FISICA FPF ON (FCL.CLIENTE = FPF.CLIENTE)
		                            LEFT OUTER JOIN FAT_PESSOA_JURIDICA FPJ ON (FCL.CLIENTE = FPJ.CLIENTE)
			                    WHERE OFP.PROPRIETARIO_ATUAL = 'S') PROP 
				                ON (ATE.CHASSI = PROP.CHASSI) AND (ATE.CLIENTE_FATURAMENTO = PROP.CLIENTE)
                        WHERE ORC.EMPRESA = :CodEmpresa AND ORC.REVENDA = :CodRevenda
                        ORDER BY ORC.DTA_ORCAMENTO ASC";
                    break;
                // No query is set for other operations.
                default:
                    break;
            }

            // Only the first row is read and mapped to CargaInicialLote.DtCargaInicial;
            // :CodEmpresa and :CodRevenda are the only parameters.
            var resultado = DbContext.QueryFirst<CargaInicialLote>(query, new
            {
                CodEmpresa = osDados.Empresa,
                CodRevenda = osDados.Revenda
            });

            // With no row, the fallback is 2000 days before now.
            if (resultado == null)
                return DateTime.Now.AddDays(-2000);


            // The first row's date becomes the initial load's upper bound in the calling method.
            return resultado.DtCargaInicial;
        }

        /// <summary>
        /// Only suppresses finalization; nothing in this class is released here.
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }
    }
}
