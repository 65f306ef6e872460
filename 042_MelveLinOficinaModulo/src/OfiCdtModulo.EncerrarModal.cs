/*
 * Records the closing of technicians' clock entries (OFI_CDT rows) on repair-order services,
 * enters start and close entries in batches, and reads a mechanic's latest entry and filtered CDT
 * rows. BotaoEncerrarModalCdt uses ExisteMesmoServicoExecucao to find other mechanics with the
 * same launch open. For one brand and type it asks, through an exception that carries a yes/no
 * dialog, whether to pause or close all of them, then sets each mechanic's status through
 * AlteraStatusServicoMecanico. Every path that gets past the dialog ends in GravaRateioHoraReal,
 * which splits real hours in proportion to standard hours when the CDT parameter enables it.
 * LancaCdtSimples runs the start and close paths for a batch inside one transaction that it opens,
 * commits or rolls back.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Text;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Oficina.Modulo
{
    public partial class OfiCdtModulo : BaseModulo
    {
        /// <summary>
        /// Closes a technician's clock entry on a repair-order service. When several technicians
        /// have the same service open on an RENNOTIA brand of type "C", the first call throws a
        /// confirmation dialog. The caller then calls again with PerguntaPararTodosServicos filled
        /// in.
        /// </summary>
        public void BotaoEncerrarModalCdt(BotaoEncerrarModalCdt request, IDbTransaction? transaction = null)
        {
            // Brand data for the company and dealer decides below whether the multi-mechanic
            // confirmation applies at all.
            var marca = new GerRevendaModulo(this.DbContext).ObterDadosMarca(request.Empresa, request.Revenda,
                transaction);
            var dataProcessamento = request.HoraFinal.Date == DateTime.MinValue.Date ? DateTime.Now.Date : request.HoraFinal.Date;
            // With no selected service the first running service is used, so ServicosEmAndamento
            // must hold at least one item whenever ServicoEmAndamentoSelecionado is null.
            var servicoAberto = request.ServicoEmAndamentoSelecionado == null ? request.ServicosEmAndamento[0] : request.ServicoEmAndamentoSelecionado;
            var empresa = request.Empresa;
            var revenda = request.Revenda;
            // Comes back empty when at most one mechanic has this OS and launch open, so the
            // multi-mechanic branch below only runs when two or more entries are open.
            string codigosMecanicosAndamento = ExisteMesmoServicoExecucao(empresa, revenda, servicoAberto.NroOs ?? 0, servicoAberto.NroLancamento ?? 0, transaction);
            // Mecanico is overwritten inside the loops with each open mechanic, while
            // mecanicoRateio keeps the requesting mechanic for the apportionment fallback at the
            // end.
            int Mecanico = request.CodigoMecanico ?? 0;
            int mecanicoRateio = request.CodigoMecanico ?? 0;
            var servicosEmAndamento = request.ServicosEmAndamento;
            var servicosLancados = request.ServicosLancados;

            bool encerraMultiploApontamento = false;
            if (marca.Marca == "RENNOTIA" && marca.TipoMarca == "C" && !string.IsNullOrEmpty(codigosMecanicosAndamento))
            {
                // Same query that ExisteMesmoServicoExecucao runs, repeated here to get the
                // mechanic codes as a list instead of as message text.
                string SqlServicosMecanicoExecutado = @$" select CDT.MECANICO as Mecanico, MEC.NOME as Nome
                               from OFI_CDT CDT
                              inner join OFI_MECANICO MEC on (MEC.EMPRESA = CDT.EMPRESA and
                                                             MEC.REVENDA = CDT.REVENDA and
                                                             MEC.MECANICO = CDT.MECANICO)
                              where CDT.EMPRESA = :Empresa
                                and CDT.REVENDA = :Revenda
                                and CDT.NRO_OS = :NroOs
                                and CDT.NRO_LANCAMENTO = :NroLancamento
                                and CDT.SITUACAO = 'A' ";
                var lstMecanicos = DbContext.ObterLista<ApontamentosCdtModel>(SqlServicosMecanicoExecutado,
                    new { Empresa = request.Empresa, Revenda = request.Revenda, NroOs = servicoAberto.NroOs, NroLancamento = servicoAberto.NroLancamento },
                    transaction);

                encerraMultiploApontamento = true;
                // ManterAberto 'S' means the service stays open, so every mechanic is paused with
                // status 'P'; otherwise the else branch closes them with status 'E'.
                if (servicoAberto.ManterAberto == 'S')
                {
                    // First call: no answer yet, so the question goes back to the caller. The
                    // entry is not changed, and no apportionment is made before this throw.
                    if (string.IsNullOrEmpty(request.PerguntaPararTodosServicos))
                    {
                        string msg =
                            $"O serviço será parado para os seguintes técnicos: {codigosMecanicosAndamento} {Environment.NewLine} Deseja parar todos?";

                        var dialogModel = ConfiguracoesComunsDeDialogo.PerguntaSimNao(msg);

                        // Code 208 and the dialog model let the caller show the yes/no question
                        // and call again with PerguntaPararTodosServicos set to its answer.
                        throw new BeltaroException("Operação necessita de confirmação", "", null, 208, "", dialogModel);
                    }

                    // Only "S" pauses everyone. Any other answer returns at once, so on this
                    // branch no history is filled and no apportionment is made.
                    if (request.PerguntaPararTodosServicos == "S")
                    {
                        foreach (var item in lstMecanicos)
                        {
                            Mecanico = item.Mecanico;
                            // PreparaOnShow rebuilds the request for this mechanic, which is why
                            // servicoAberto is reread from the first running service right after
                            // it.
                            PreparaOnShow(ref request, Mecanico, servicosEmAndamento, servicosLancados);
                            servicoAberto = request.ServicosEmAndamento[0];
                            PreencheDadosHistoricoSelecionadoDialog(ref request);

                            // The end time of the pause is the request's HoraFinal for every
                            // mechanic in the list, and no transaction is passed to this status
                            // update.
                            AlteraStatusServicoMecanico(request.Empresa, request.Revenda, 'P', Mecanico, servicoAberto.NroOs ?? 0, servicoAberto.NroLancamento ?? 0, request.HoraFinal);
                        }
                    }
                    else
                        return;

                }
                else if (servicoAberto.ManterAberto != 'S')
                {
                    // Same two-call confirmation as the pause branch, but here the question is
                    // whether to close all of them.
                    if (string.IsNullOrEmpty(request.PerguntaPararTodosServicos))
                    {
                        string msg =
                            $"Serviço com múltiplos para os seguintes técnicos: {codigosMecanicosAndamento} {Environment.NewLine} Deseja encerrar todos?";

                        var dialogModel = ConfiguracoesComunsDeDialogo.PerguntaSimNao(msg);

                        throw new BeltaroException("Operação necessita de confirmação", "", null, 208, "", dialogModel);
                    }

                    if (request.PerguntaPararTodosServicos == "S")
                    {
                        foreach (var item in lstMecanicos)
                        {
                            Mecanico = item.Mecanico;
                            PreparaOnShow(ref request, Mecanico, servicosEmAndamento, servicosLancados);
                            servicoAberto = request.ServicosEmAndamento[0];
                            PreencheDadosHistoricoSelecionadoDialog(ref request);

                            // Status 'E' becomes 'F' for the service-order situation inside
                            // AlteraStatusServicoMecanico.
                            AlteraStatusServicoMecanico(request.Empresa, request.Revenda, 'E', Mecanico, servicoAberto.NroOs ?? 0, servicoAberto.NroLancamento ?? 0, request.HoraFinal);
                        }
                    }
                    else
                    {
                        // Declining the bulk close still fills the dialog from the first running
                        // service and goes on to the apportionment below, unlike the pause branch,
                        // which returns.
                        PreencheDadosHistoricoSelecionadoDialog(ref request);
                    }
                }

                // After the loops servicoAberto holds the service of the last mechanic processed,
                // so its OS number is the one used for every mechanic's apportionment.
                if (lstMecanicos.IsAny())
                {
                    foreach (var item in lstMecanicos)
                        GravaRateioHoraReal(request.Empresa, request.Revenda, servicoAberto.NroOs ?? 0, item.Mecanico, transaction);
                }
                else
                {
                    // No open entries were found by the second query, so only the requesting
                    // mechanic's hours are reapportioned.
                    GravaRateioHoraReal(request.Empresa, request.Revenda, servicoAberto.NroOs ?? 0, mecanicoRateio, transaction);
                }
            }
            else
            {
                // Normal path, used for other brands or when at most one mechanic has the launch
                // open: fill the dialog data and reapportion the requesting mechanic's hours.
                PreencheDadosHistoricoSelecionadoDialog(ref request);

                GravaRateioHoraReal(request.Empresa, request.Revenda, servicoAberto.NroOs ?? 0, mecanicoRateio, transaction);
            }
        }

        /// <summary>
        /// Enters a batch of clock entries. Each item may carry a start, an end or both, and all
        /// items share one transaction, so a failure in any item undoes the whole batch.
        /// </summary>
        public string LancaCdtSimples(LancaCdtSimplesRequestModel request)
        {
            var transaction = this.DbContext.BeginTrasaction();
            try
            {
                foreach (var item in request.Lancamentos)
                {
                    // The mechanic's workshop section is used both as mechanic section and service
                    // section of the start request.
                    var mecanico = new OfiMecanicoModulo(DbContext).ObterOfiMecanico(request.Empresa, request.Revenda, item.Mecanico, transaction);
                    var secaoOficina = mecanico.SecaoOficina;

                    var tipoServico = new OfiServicoOSModulo(DbContext).ObterTipoServico(request.Empresa, request.Revenda, item.NroOs, item.NroLancamento, transaction);

                    // A start time means an entry is opened through BtnOkInicioCdt before any
                    // closing of the same item below.
                    if (item.HoraInicio != null)
                    {
                        BtnOkInicioCdtRequest requestInicio = new BtnOkInicioCdtRequest();

                        requestInicio.CodigoMecanico = item.Mecanico;
                        requestInicio.DataInicioCdt = item.HoraInicio;
                        requestInicio.Empresa = request.Empresa;
                        requestInicio.Revenda = request.Revenda;
                        requestInicio.NroLancamento = item.NroLancamento;
                        requestInicio.NroOs = item.NroOs;
                        requestInicio.Quantidade = item.Quantidade;
                        requestInicio.SecaoMecanico = secaoOficina;
                        requestInicio.SecaoServico = secaoOficina;
                        requestInicio.TipoServico = tipoServico;
                        requestInicio.TipoHora = item.TipoHora;
                        // An empty list of other services is passed, so the start covers only this
                        // OS and launch.
                        requestInicio.OutrosServicosOs = new List<OutrosServicosOsCdt>();

                        BtnOkInicioCdt(requestInicio, transaction);
                    }

                    // HoraInicio must also be set whenever HoraFim is, because the running service
                    // below reads HoraInicio.Value.
                    if (item.HoraFim != null)
                    {
                        BotaoEncerrarModalCdt requestEncerramento = new BotaoEncerrarModalCdt();

                        requestEncerramento.CodigoMecanico = item.Mecanico;
                        requestEncerramento.DataInicioCdt = item.HoraInicio;
                        requestEncerramento.HoraFinal = item.HoraFim.Value;
                        requestEncerramento.Empresa = request.Empresa;
                        requestEncerramento.Revenda = request.Revenda;
                        requestEncerramento.NroLancamento = item.NroLancamento;
                        requestEncerramento.NroOs = item.NroOs;
                        // "N" is a non-empty answer, so the close never throws the confirmation
                        // dialog. For a service with ManterAberto 'S' on the multi-mechanic branch
                        // it returns without pausing anyone.
                        requestEncerramento.PerguntaPararTodosServicos = "N";
                        requestEncerramento.PerguntaPecasNaoUtilizadas = "S";
                        requestEncerramento.ParametroCdt = new OfiParametroCDTModel();

                        // A single running service is built from the item, so
                        // BotaoEncerrarModalCdt, with no selected service, takes this one as the
                        // service to close.
                        requestEncerramento.ServicosEmAndamento = new List<RetornaSqlOutrosServicosAnd>()
                        {
                            new RetornaSqlOutrosServicosAnd() {
                            DtaInicioServico = item.HoraInicio.Value,
                            DtaEncerramento = item.HoraFim,
                            ManterAberto = item.ManterAberto,
                            NroOs = item.NroOs,
                            NroLancamento = item.NroLancamento,
                            Encerrar = 'S',
                            Mecanico = item.Mecanico,
                            TipoServico = tipoServico,
                            Motivo = item.Motivo
                            }
                        };

                        BotaoEncerrarModalCdt(requestEncerramento, transaction);
                    }
                }

                // Commit happens only after every item has been started and/or closed.
                DbContext.CommitTransaction(transaction);
                return "CDT Salvo com sucesso!";
            }
            catch
            {
                // Any exception, including the confirmation exception from the close path, rolls
                // back the whole batch and is rethrown unchanged.
                DbContext.RollbackTransaction(transaction);
                throw;
            }
        }

        /// <summary>
        /// Reapportions HORA_REAL across a mechanic's entries on an OS. Each group starting at a
        /// sequence-1 entry shares that entry's real hours in proportion to HORA_PADRAO.
        /// </summary>
        private void GravaRateioHoraReal(int empresa, int revenda, int nroOs, int mecanico, IDbTransaction transaction = null)
        {
            var usaRateio = new OfiParametroCDTModulo();
            // Nothing is read or written unless the CDT parameter UsaRateioMultServ is "S".
            if (usaRateio.GetParametroCDT(empresa, revenda).UsaRateioMultServ == "S")
            {
                double somaHoras = 0, somaDias = 0, horaReal = 0;
                // Ordering by start and sequence makes each sequence-1 entry come before the
                // others that share its start, so the group totals are set before they are used.
                string strSql = @"select SEQUENCIA        as Sequencia,
                               DTA_INICIO       as DataInicio,
                               DTA_ENCERRAMENTO as DataEncerramento,
                               HORA_REAL        as HoraReal,
                               HORA_PADRAO      as HoraPadrao
                          from OFI_CDT
                         where EMPRESA = :empresa
                           and REVENDA = :revenda
                           and MECANICO = :mecanico
                           and NRO_OS = :nroOs
                         order by DTA_INICIO, SEQUENCIA ";

                var ListaServicos = DbContext.ObterLista<OfiCdtEncerrarApontamentoModel>(strSql, new
                {
                    empresa,
                    revenda,
                    mecanico,
                    nroOs
                }, transaction);
                // The flag from BeginTransaction is handed to CommitTransaction and
                // RollbackTransaction so that they act on the given transaction according to it.
                BeginTransaction(out bool ControlaTransacao, transaction);
                try
                {
                    foreach (var item in ListaServicos)
                    {
                        // A sequence-1 entry starts a new group: its real hours and the summed
                        // standard hours of all entries with the same start and end become the
                        // divisor and total for that group.
                        if (item.Sequencia == 1)
                        {
                            strSql = @" select sum(HORA_PADRAO)
                                       from OFI_CDT
                                      where EMPRESA = :empresa
                                        and REVENDA = :revenda
                                        and MECANICO = :mecanico
                                        and NRO_OS = :nroOs
                                        and DTA_INICIO = :DataInicio
                                        and DTA_ENCERRAMENTO = :DataEncerramento ";
                            // Null sum is taken as 0; the result is rounded by SimpleRoundTo with
                            // -2.
                            somaDias = CNPUtils.SimpleRoundTo(DbContext.ExecuteScalar<double?>(strSql, new
                            {
                                empresa,
                                revenda,
                                mecanico,
                                nroOs,
                                item.DataInicio,
                                item.DataEncerramento
                            }, transaction).GetValueOrDefault(), -2);

                            horaReal = CNPUtils.SimpleRoundTo(item.HoraReal.GetValueOrDefault(), -2);
                        }

                        // Example: sequence 1 has HoraReal 3.00 and the group's standard hours are
                        // 1 and 2, so somaDias is 3; the entries get 1 / 3 * 3 = 1.00 and 2 / 3 *
                        // 3 = 2.00.
                        somaHoras = CNPUtils.SimpleRoundTo(item.HoraPadrao.GetValueOrDefault() / somaDias * horaReal, -2);

                        // Results that are not above zero leave the stored HORA_REAL as it is.
                        if (somaHoras > 0)
                        {
                            // The row is found by start time and sequence, not by launch, together
                            // with company, dealer, mechanic and OS.
                            strSql = @"  update OFI_CDT
                                        set HORA_REAL = :horaReal 
                                      where EMPRESA = :empresa
                                        and REVENDA = :revenda
                                        and MECANICO = :mecanico
                                        and DTA_INICIO = :DataInicio
                                        and SEQUENCIA = :Sequencia
                                        and NRO_OS = :nroOs ";
                            DbContext.Execute(strSql, new
                            {
                                empresa,
                                revenda,
                                mecanico,
                                item.DataInicio,
                                item.Sequencia,
                                nroOs,
                                horaReal = somaHoras
                            }, transaction);
                        }
                    }
                    CommitTransaction(ControlaTransacao, transaction);
                }
                catch (Exception ex)
                {
                    RollbackTransaction(ControlaTransacao, transaction);
                    // Any failure is rolled back per the flag and rethrown as a BeltaroException
                    // with status 500 that keeps the original exception and message.
                    throw new BeltaroException(ex, "Erro ao gravar o rateio real!", ex.Message, new StackTrace(true), 500);
                }
            }
        }

        /// <summary>
        /// Returns the open mechanics on one OS and launch as message text, or an empty string when
        /// there are zero or one, which is how callers know there is more than one.
        /// </summary>
        private string ExisteMesmoServicoExecucao(int empresa, int revenda, int nroOs, int nroLancamento, IDbTransaction? transaction = null)
        {
            StringBuilder msg = new StringBuilder();
            string SqlServicosMecanicoExecutado = @$" select CDT.MECANICO as Mecanico, MEC.NOME as Nome
                               from OFI_CDT CDT
                              inner join OFI_MECANICO MEC on (MEC.EMPRESA = CDT.EMPRESA and
                                                             MEC.REVENDA = CDT.REVENDA and
                                                             MEC.MECANICO = CDT.MECANICO)
                              where CDT.EMPRESA = :empresa
                                and CDT.REVENDA = :revenda
                                and CDT.NRO_OS = :nroOs
                                and CDT.NRO_LANCAMENTO = :nroLancamento
                                and CDT.SITUACAO = 'A' ";
            var lstMecanicos = DbContext.ObterLista<ApontamentosCdtModel>(SqlServicosMecanicoExecutado, new { empresa, revenda, nroOs, nroLancamento }, transaction);
            // Zero or one open entry counts as no shared service.
            if (lstMecanicos.Count <= 1)
                return "";

            foreach (var item in lstMecanicos)
            {
                // Each mechanic adds a new line followed by its code and name, for example " Cod:
                // 10 - Nome: ..." and then " Cod: 12 - Nome: ..." for two mechanics.
                msg.Append($"{Environment.NewLine} Cod: {item.Mecanico} - Nome: {item.Nome}");
            }
            return msg.ToString();
        }

        /// <summary>
        /// Applies one status to a mechanic's service both in the workshop schedule and in the
        /// service-order situation.
        /// </summary>
        private void AlteraStatusServicoMecanico(int empresa, int revenda, char status, int mecanico,
                                                 int nroOs, int nroLancamento, DateTime dtaEncerramento)
        {
            // Atualiza Situação também na tela de Serviços
            new OfiProgramacaoOficinaModulo().AtualizaSituacaoDtaEncerramentoProgramacaoOficina(empresa, revenda,
                mecanico, nroOs, nroLancamento, status, dtaEncerramento);

            // The schedule gets the status as passed, while the service order stores a close 'E'
            // as 'F'. Pause 'P' and any other code are passed unchanged.
            if (status == 'E')
            {
                status = 'F';
            }
            new OfiServicoOSModulo().AlteraSituacaoServicoOs(empresa, revenda, nroOs, nroLancamento, status);
        }

        /// <summary>
        /// Função para retornar a situação do último cdt realizado pelo mecanico
        /// </summary>
        /// <param name="empresa">Empresa</param>
        /// <param name="revenda">Revenda</param>
        /// <param name="usuario">Usuario</param>
        /// <param name="mecanico">codigo do Mecanico</param>
        /// <param name="dataInicio">dataInicio</param>
        /// <param name="transaction">transaction</param>
        public int SituacaoUltimoCdt(int empresa, int revenda, int usuario, int mecanico, DateTime dataInicio, IDbTransaction transaction = null)
        {
            // The inner query picks the latest normal-hours (TIPO_HORA 'N') sequence-1 start of
            // the mechanic within the given day; the outer query loads that entry.
            var sql = @"SELECT 
						                    EMPRESA Empresa,
						                    REVENDA Revenda,
						                    MECANICO Mecanico,
						                    DTA_INICIO DtaInicio,
						                    SEQUENCIA Sequencia,
						                    NRO_OS NroOs,
						                    NRO_LANCAMENTO NroLancamento,
						                    SECAO_OFICINA SecaoOficina,
						                    SERVICO Servico,
						                    TIPO_SERVICO TipoServico,
						                    EXECUTADO_SECAO ExecutadoSecao,
						                    HORA_REAL HoraReal,
						                    DTA_ENCERRAMENTO DtaEncerramento,
						                    TIPO_HORA TipoHora,
						                    HORA_PADRAO HoraPadrao,
						                    HORA_COBRADA HoraCobrada,
						                    HORA_MAQUINA HoraMaquina,
						                    SITUACAO Situacao,
						                    MOTIVO_PARADA MotivoParada
					                    FROM OFI_CDT 
                    where EMPRESA   = :empresa
                      and REVENDA   = :revenda
                      and MECANICO  = :mecanico
                      and SEQUENCIA = 1
                      and DTA_INICIO = (select max(DTA_INICIO) from OFI_CDT
                                         where EMPRESA   = :empresa
                                           and REVENDA   = :revenda
                                           and MECANICO  = :mecanico
                                           and SEQUENCIA = 1
                                           and DTA_INICIO between :dtaInicio
                                           and :dtaFinal
                                           and TIPO_HORA = 'N') ";

            // The day range comes from PrimeiraHora and UltimaHora applied to dataInicio.
            var model = DbContext.Obter<OfiCdtCompletoModel>(sql, new
            {
                empresa,
                revenda,
                mecanico,
                dtaInicio = dataInicio.PrimeiraHora(),
                dtaFinal = dataInicio.UltimaHora()
            }, transaction);

            // An entry found that day decides by itself; the parameter checks below only run when
            // the mechanic has no such entry on that date.
            if (model != null)
            {
                if (model.DtaEncerramento == null)
                {
                    return 1; //Produtivo
                }
                else
                {
                    return 2; //Liberado
                }
            }
            else
            {
                // With no entry that day, the dealer's CDT parameter and its last CDT date and
                // situation decide between 2, 3 and 0.
                var parametroCdt = new OfiParametroCDTModulo(DbContext).GetParametroCDT(empresa, revenda, transaction);
                if (parametroCdt != null)
                {
                    //Caso a data do último CDT seja diferent da data atual e a situação do último CDT esteja aberta
                    if (parametroCdt.DataUltimoCDT != dataInicio.Date && parametroCdt.SituacaoUltimoCDT == "A")
                    {
                        //Caso tenha permissão de lançar em CDT anteriores retorna que está liberado para apontamento e fechamento de CDT
                        if (new Geral.FuncoesGerais(DbContext).PermissaoFuncao(usuario, 122, transaction))
                        {
                            // Permission 122 allows entries only up to the last CDT date; a later
                            // date still falls through to 3.
                            if (dataInicio.Date <= parametroCdt.DataUltimoCDT)
                            {
                                return 2;
                            }
                        }
                        return 3; //Não permite apontamneto e fechamento por data
                    }
                    return 2; //defalut;
                }
                return 0; //Sem dados de CDT;
            }
        }

        /// <summary>
        /// Loads the mechanic's data through OfiMecanicoModulo with the same transaction.
        /// </summary>
        public DadosMecanicoModel? AbreDataSetAltMecanico(int empresa, int revenda, int mecanico, IDbTransaction? transaction = null)
        {
            return new OfiMecanicoModulo(DbContext).ObterMecanico(empresa, revenda, mecanico, transaction);
        }

        /// <summary>
        /// Saves the mechanic's data through OfiMecanicoModulo with the same transaction.
        /// </summary>
        public void AtualizaDataSetMecanico(DadosMecanicoModel model, IDbTransaction? transaction = null)
        {
            new OfiMecanicoModulo(DbContext).AlterarMecanico(model, transaction);
        }

        /// <summary>
        /// Reads CDT rows by company and dealer, adding each other filter only when its value is
        /// set. Only one row is read, so the list always has exactly one item, which is null when
        /// nothing matches.
        /// </summary>
        public List<OfiCdtCompletoModel?> AbreDataSetCdt(AbreDataSetCdtModel model, IDbTransaction? transaction = null)
        {
            string sql = @"SELECT 
						                    EMPRESA Empresa,
						                    REVENDA Revenda,
						                    MECANICO Mecanico,
						                    DTA_INICIO DtaInicio,
						                    SEQUENCIA Sequencia,
						                    NRO_OS NroOs,
						                    NRO_LANCAMENTO NroLancamento,
						                    SECAO_OFICINA SecaoOficina,
						                    SERVICO Servico,
						                    TIPO_SERVICO TipoServico,
						                    EXECUTADO_SECAO ExecutadoSecao,
						                    HORA_REAL HoraReal,
						                    DTA_ENCERRAMENTO DtaEncerramento,
						                    TIPO_HORA TipoHora,
						                    HORA_PADRAO HoraPadrao,
						                    HORA_COBRADA HoraCobrada,
						                    HORA_MAQUINA HoraMaquina,
						                    SITUACAO Situacao,
						                    MOTIVO_PARADA MotivoParada
					                    FROM OFI_CDT 
                    where EMPRESA   = :Empresa
                      and REVENDA   = :Revenda ";
            // Zero or negative codes and an Inicio not later than DateTime.FromOADate(0) leave
            // that filter out, so those values mean "any".
            if (model.Mecanico > 0)
                sql += " and MECANICO = :Mecanico ";
            if (model.Inicio > DateTime.FromOADate(0))
                sql += " and DTA_INICIO = :Inicio ";
            if (model.Sequencia > 0)
                sql += " and SEQUENCIA = :Sequencia ";
            if (model.NroOs > 0)
                sql += " and NRO_OS = :NroOs ";
            if (model.NroLancamento > 0)
                sql += " and NRO_LANCAMENTO = :NroLancamento ";

            // The whole model is passed as parameters, so its property names must match the
            // placeholders. Filters left out simply leave their properties unused.
            OfiCdtCompletoModel? lstItensCDT = DbContext.Obter<OfiCdtCompletoModel>(sql, model, transaction);

            return new List<OfiCdtCompletoModel?>() { lstItensCDT };
        }

        /// <summary>
        /// Fills the close dialog from the running service now selected, the first of
        /// ServicosEmAndamento as PreparaOnShow rebuilt it: its order, launch, mechanic and start.
        /// </summary>
        private void PreencheDadosHistoricoSelecionadoDialog(ref BotaoEncerrarModalCdt request)
        {
            // ServicosEmAndamento must not be empty.
            var selecionado = request.ServicosEmAndamento[0];

            request.ServicoEmAndamentoSelecionado = selecionado;
            request.NroOs = selecionado.NroOs;
            // A null launch number becomes 0 here, while NroOs is copied as it is, null included.
            request.NroLancamento = selecionado.NroLancamento ?? 0;
            request.CodigoMecanico = selecionado.Mecanico;
            request.DataInicioCdt = selecionado.DtaInicioServico;
        }
    }
}
