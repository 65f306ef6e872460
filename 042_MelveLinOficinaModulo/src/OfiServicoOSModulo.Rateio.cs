/*
 * Reads and writes the service lines of a service order in OFI_SERVICO_OS and spreads a mechanic's
 * worked hours over chosen lines of one order. SalvaRateioServicoOs drives the spread:
 * CalculaRateioServicosOs validates through ValidaRateioServicosOs, which loads rows with
 * ObterServicosOsCDT, then splits the hours by quantity and chains start and end times. Inside one
 * transaction each unsaved line is then opened and closed in the CDT module, the saved hours are
 * read again by CalculaRateioServicosSalvos, and the result goes to the multiple-services module
 * before commit. The other methods are single SQL reads or updates keyed by EMPRESA, REVENDA and
 * NRO_OS, some taking an optional transaction.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Fabrica.RENNOTIA.Modulo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MelveLin.DTO.Enums;
using MelveLin.ExceptionManager;
using MelveLin.Utils.Extensions;

namespace MelveLin.Oficina.Modulo
{
    public partial class OfiServicoOSModulo : BaseModulo
    {
        /// <summary>
        /// Returns one row per service line of the order whose service type has TIPO_SERVICO_OS =
        /// 'G'. Correlated subqueries add the model and labour code from OFI_SERVICO and the
        /// highest standard and charged hour from the line's OFI_CDT rows that have HORA_COBRADA
        /// &gt; 0. When a line has no such CDT row, both hour columns come back null.
        /// </summary>
        public List<OfiServicoOsLancamentoReferenteServico> ObterListaOfiServicoOsLancamentosReferentesServicos(int empresa, int revenda, int nroOs)
        {
            // OFI_TIPO_SERVICO is joined with the comma syntax, so the type filter and the key
            // match sit in the WHERE clause. Lines whose type has no row there are dropped.
            string sql = @"SELECT
                                    OSO.NRO_OS NroOs,
                                    OSO.SERVICO Servico,
                                    OSO.QUANTIDADE Quantidade,
                                    (
                                    SELECT
                                        MODELO_SERVICO
                                    FROM
                                        OFI_SERVICO
                                    WHERE
                                        EMPRESA = OSO.EMPRESA
                                        AND SERVICO = OSO.SERVICO
                                    ) ModeloServico,
                                    (
                                    SELECT
                                        MAODEOBRA
                                    FROM
                                        OFI_SERVICO
                                    WHERE
                                        EMPRESA = OSO.EMPRESA
                                        AND SERVICO = OSO.SERVICO
                                    ) Maodeobra,
                                    (
                                    SELECT
                                        MAX(HORA_PADRAO)
                                    FROM
                                        OFI_CDT
                                    WHERE
                                        EMPRESA = OSO.EMPRESA
                                        AND REVENDA = OSO.REVENDA
                                        AND NRO_OS = OSO.NRO_OS
                                        AND NRO_LANCAMENTO = OSO.NRO_LANCAMENTO
                                        AND HORA_COBRADA > 0
                                    ) HoraPadrao,
                                    (
                                    SELECT
                                        MAX(HORA_COBRADA)
                                    FROM
                                        OFI_CDT
                                    WHERE
                                        EMPRESA = OSO.EMPRESA
                                        AND REVENDA = OSO.REVENDA
                                        AND NRO_OS = OSO.NRO_OS
                                        AND NRO_LANCAMENTO = OSO.NRO_LANCAMENTO
                                        AND HORA_COBRADA > 0
                                    ) HoraCobrada
                                FROM
                                    OFI_SERVICO_OS OSO,
                                    OFI_TIPO_SERVICO OTS
                                WHERE
                                    OSO.EMPRESA = :Empresa
                                    AND OSO.REVENDA = :Revenda
                                    AND OSO.NRO_OS = :NroOs
                                    AND OTS.EMPRESA = OSO.EMPRESA
                                    AND OTS.REVENDA = OSO.REVENDA
                                    AND OTS.TIPO_SERVICO = OSO.TIPO_SERVICO
                                    AND OTS.TIPO_SERVICO_OS = 'G'";

            return DbContext.ObterLista<OfiServicoOsLancamentoReferenteServico>(sql, new { Empresa = empresa, Revenda = revenda, NroOs = nroOs });
        }

        /// <summary>
        /// Takes the franchise discount back out of the total discount. For example, VAL_DESCONTO
        /// 100 and VAL_DESCONTO_FRANQUIA 30 become 70 and 0. Both SET expressions read the
        /// pre-update values, so their order does not matter. Only lines with SITUACAO other than
        /// 'N' and a positive franchise discount change, so a second run leaves the rows as they
        /// are.
        /// </summary>
        public void AlteraOfiServicoOsValoresFechamentoOs(int empresa, int revenda, int nroOs, IDbTransaction transaction = null)
        {
            DbContext.Execute(@"UPDATE OFI_SERVICO_OS set VAL_DESCONTO = VAL_DESCONTO - VAL_DESCONTO_FRANQUIA,
                                                          VAL_DESCONTO_FRANQUIA = 0
                                 where EMPRESA = :empresa
                                   and REVENDA = :revenda
                                   and NRO_OS = :nroOs
                                   and SITUACAO <> 'N'
                                   and VAL_DESCONTO_FRANQUIA > 0", new { empresa, revenda, nroOs }, transaction);
        }

        /// <summary>
        /// Inserts one service line with SITUACAO fixed to 'F' and QUANTIDADE fixed to 1.
        /// Parameters bind by request property name: NRO_LANCAMENTO comes from NroLancamentoOs,
        /// NRO_LANCAMENTO_SOL from ProximoServico and TIPO_SERVICO from TipoServicoSol.
        /// </summary>
        public void InsereOfiServicoOsAberturaOs(OfiServicoOsAberturaOsRequest request, IDbTransaction transaction = null)
        {
            DbContext.Execute(" INSERT INTO OFI_SERVICO_OS \n                                             (EMPRESA,\n                                              REVENDA, \n                                              CONTATO, \n                                              NRO_SOLICITACAO, \n                                              NRO_LANCAMENTO, \n                                              NRO_OS,\n                                              SITUACAO,\n                                              SERVICO,\n                                              NRO_LANCAMENTO_SOL,\n                                              QUANTIDADE,\n                                              TIPO_SERVICO,\n                                              DTA_REQUISICAO, \n                                              VAL_SERVICO,\n\t\t\t\t\t\t\t\t\t\t\t  VAL_SERVICO_IMP,\n\t\t\t\t\t\t\t\t\t\t      MECANICO,\n                                              OBSERVACAO,\n                                              DESCRICAO) \n                                       values\n                                              (:Empresa,\n                                              :Revenda, \n                                              :Contato, \n                                              :NroSolicitacao, \n                                              :NroLancamentoOs,\n                                              :NroOs, \n                                              'F', \n                                              :Servico,\n                                              :ProximoServico,\n                                              1,\n                                              :TipoServicoSol,\n                                              :DataHora,\n                                              :ValorServico,\n                                              :ValorImp,\n                                              :Mecanico,\n                                              :Observacao,\n                                              :Descricao)", request, transaction);
        }

        /// <summary>
        /// Sums the quantity of the order's service lines, counting only lines whose solicitation
        /// in OFI_SOLICITACAO has a SITUACAO other than 8. The inner join also drops lines that
        /// have no matching solicitation.
        /// </summary>
        public decimal ObterQuantidadeServicos(int pEmpresa, int pRevenda, int pNroOs)
        {
            string pSql = @"Select SUM(OOS.QUANTIDADE)
                            From OFI_SERVICO_OS OOS
                                Inner Join OFI_SOLICITACAO OS on
                                    (OOS.EMPRESA = OS.EMPRESA
                                        and OOS.REVENDA = OS.REVENDA
                                        and OOS.CONTATO = OS.CONTATO
                                        and OOS.NRO_SOLICITACAO = OS.NRO_SOLICITACAO)
                            Where OOS.EMPRESA = :Empresa
                                and OOS.REVENDA = :Revenda
                                and OOS.NRO_OS = :NroOs
                                and OS.SITUACAO <> 8";

            return DbContext.ObterScalar<decimal>(pSql, new { Empresa = pEmpresa, Revenda = pRevenda, NroOs = pNroOs });
        }

        /// <summary>
        /// Sets the mechanic of a single service line, found by the full key of company, dealer,
        /// order and entry number.
        /// </summary>
        public void AtualizaMecanicoServico(int empresa, int revenda, int nroOs, int nroLancamento, int? novoMecanico, IDbTransaction transaction = null)
        {
            string sql = @"update OFI_SERVICO_OS 
                         set MECANICO = :novoMecanico
                       where EMPRESA = :empresa
                         and REVENDA = :revenda
                         and NRO_OS = :nroOs
                         and NRO_LANCAMENTO = :nroLancamento ";

            DbContext.Execute(sql, new { empresa, revenda, nroOs, nroLancamento, novoMecanico }, transaction);
        }

        /// <summary>
        /// Overwrites the service value and the service requisition number of a single service
        /// line, found by the same four-part key.
        /// </summary>
        public void AtualizaValServicoNroRequisicaoServ(int empresa, int revenda, int nroOs, int nroLancamento, decimal? valServico, int? nroRequisicaoServ, IDbTransaction transaction = null)
        {
            string sql = @"update OFI_SERVICO_OS 
                         set VAL_SERVICO = :valServico,
                             NRO_REQUISICAO_SERV = :nroRequisicaoServ
                       where EMPRESA = :empresa
                         and REVENDA = :revenda
                         and NRO_OS = :nroOs
                         and NRO_LANCAMENTO = :nroLancamento ";

            DbContext.Execute(sql, new { empresa, revenda, nroOs, nroLancamento, valServico, nroRequisicaoServ }, transaction);
        }

        /// <summary>
        /// Reads the service type of one line. SalvaRateioServicoOs passes its open transaction, so
        /// the read runs on the same transaction as that save.
        /// </summary>
        public string ObterTipoServico(int empresa, int revenda, int nroOs, int nroLancamento, IDbTransaction transaction = null)
        {
            var sql = @"
                       SELECT TIPO_SERVICO 
                       FROM OFI_SERVICO_OS
                       WHERE EMPRESA = :Empresa
                       AND REVENDA = :Revenda 
                       AND NRO_OS = :NroOs
                       AND NRO_LANCAMENTO = :NroLancamento
                        ";

            return DbContext.ObterScalar<string>(sql, new { Empresa = empresa, Revenda = revenda, NroOs = nroOs, NroLancamento = nroLancamento }, transaction);
        }

        /// <summary>
        /// Returns the order's service lines with labour code, description and any CDT hours, for
        /// use by the spread routines.
        /// </summary>
        public List<OfiServicoOsCdtModel> ObterServicosOsCDT(int empresa, int revenda, int nroOs, IDbTransaction transaction = null)
        {
            // The inner joins drop lines whose service or labour row is missing. The left join to
            // OFI_CDT keeps lines that have no CDT row: those get HoraLancada 0, null times and
            // SalvoCdt 0. A line with several CDT rows appears once per row. The description falls
            // back to DES_RESUMIDA when DES_MAODEOBRA is null.
            var sql = @"
                        SELECT OSO.SERVICO Servico,
                               OS.MAODEOBRA MaoDeObra,
                               COALESCE(OM.DES_MAODEOBRA, OM.DES_RESUMIDA) Descricao,
                               OSO.QUANTIDADE Quantidade,
                               OSO.NRO_LANCAMENTO NroLancamento,
                               COALESCE(OC.HORA_REAL, 0) HoraLancada,
                               OC.DTA_INICIO HoraInicio,
                               OC.DTA_ENCERRAMENTO HoraFim,
                               OSO.CONTATO Contato,
                               OSO.NRO_SOLICITACAO NroSolicitacao,
                               OSO.NRO_LANCAMENTO_SOL NroLancamentoSol,
                               CASE WHEN OC.HORA_REAL > 0 THEN 1 else 0 END AS SalvoCdt
                        FROM OFI_SERVICO_OS OSO
                        INNER JOIN OFI_SERVICO OS ON
	                        OSO.EMPRESA = OS.EMPRESA 
	                        AND OSO.SERVICO = OS.SERVICO
                        INNER JOIN OFI_MAODEOBRA OM ON
	                        OM.EMPRESA = OSO.EMPRESA 
	                        AND OM.MAODEOBRA = OS.MAODEOBRA 
                        LEFT OUTER JOIN OFI_CDT OC ON
	                        OSO.EMPRESA  = OC.EMPRESA 
	                        AND OSO.REVENDA = OC.REVENDA 
	                        AND OSO.NRO_OS = OC.NRO_OS 
	                        AND OSO.NRO_LANCAMENTO = OC.NRO_LANCAMENTO 
                        WHERE
                              OSO.EMPRESA = :Empresa
                          AND OSO.REVENDA = :Revenda
                          AND OSO.NRO_OS = :NroOs
                        ";

            return DbContext.ObterLista<OfiServicoOsCdtModel>(sql, new { Empresa = empresa, Revenda = revenda, NroOs = nroOs }, transaction);
        }

        /// <summary>
        /// Runs the checks that must pass before hours can be spread and returns the order's rows
        /// narrowed to the requested services. Each failure throws a BeltaroException with code
        /// 412.
        /// </summary>
        private List<OfiServicoOsCdtModel> ValidaRateioServicosOs(CalculaRateioOfiServicoRequestModel request)
        {
            if (!ExisteRegistro("OFI_MECANICO", "EMPRESA = :Empresa AND REVENDA = :Revenda AND MECANICO = :Mecanico", new { Empresa = request.Empresa, Revenda = request.Revenda, Mecanico = request.Mecanico }))
            {
                throw new BeltaroException("Mecânico não está cadastrado ou não pode ser selecionado.", null, 412);
            }

            // A mechanic whose CdtAberto flag is 'S' is refused, so no new CDT period is opened
            // for that mechanic while one is still open.
            if (new OfiMecanicoModulo().ObterMecanico(request.Empresa, request.Revenda, request.Mecanico).CdtAberto == 'S')
            {
                throw new BeltaroException("Mecânico já possui serviço aberto.", null, 412);
            }

            var registrosSel = ObterServicosOsCDT(request.Empresa, request.Revenda, request.NroOs);

            // A row is kept only when both Servico and NroLancamento match a requested pair.
            // Repeating a pair in the request does not repeat the row.
            registrosSel.RemoveAll(s => !request.Servicos.Exists(ps => s.Servico == ps.Servico && s.NroLancamento == ps.NroLancamento));

            if (registrosSel.Count == 0)
            {
                throw new BeltaroException("Serviços inválidos para Ordem de Serviço.", null, 412);
            }

            return registrosSel;
        }

        /// <summary>
        /// Splits the mechanic's real hours between HoraInicio and HoraFin over the lines in
        /// proportion to quantity. The lines are laid out back to back, starting at HoraInicio.
        /// </summary>
        public List<OfiServicoOsCdtModel> CalculaRateioServicosOs(CalculaRateioOfiServicoRequestModel request)
        {
            var servicosOs = ValidaRateioServicosOs(request);

            var ofiHorarioMecanicoModulo = new OfiHorarioMecanicoModulo();
            var horariosMecanico = ofiHorarioMecanicoModulo.HorariosMecanico(request.Empresa, request.Revenda, request.HoraInicio, request.Mecanico);
            // The real hours come from the mechanic's schedule for the requested interval. They
            // are a plain number of hours, not the raw difference between the two times.
            double horaReal = ofiHorarioMecanicoModulo.CalculaHoraReal(request.Empresa, request.Revenda, request.Mecanico, request.HoraInicio, request.HoraFim);
            // The total includes lines already saved in CDT, so their quantity still counts in the
            // denominator even though they get no new hours.
            double quantidadeTotal = servicosOs.Sum(s => s.Quantidade);
           
            var dtaLancamento = request.HoraInicio;
            // Lines already saved keep their stored times and are skipped. The next unsaved line
            // starts where the previous unsaved line ended.
            foreach (var servico in servicosOs)
            {
                if (!servico.SalvoCdt)
                {
                    // Example: quantities 1 and 3 with 2 real hours give 0.5 and 1.5 hours. The
                    // share is rounded to 2 decimals and added to the stored value, which is 0 for
                    // lines with no CDT row.
                    servico.HoraLancada += (servico.Quantidade / quantidadeTotal * horaReal).Arredonda(2);

                    servico.HoraInicio = dtaLancamento;

                    var horaFinal = dtaLancamento + TimeSpan.FromHours(servico.HoraLancada);

                    // Only the time of day is compared. The break between the end of turn 1 and
                    // the start of turn 2 is added only when a line starts before turn 1 ends and
                    // would finish after it. Example: a 1.5-hour line starting at 11:30, with turn
                    // 1 ending at 12:00 and turn 2 starting at 13:00, moves from 13:00 to 14:00.
                    if(dtaLancamento.TimeOfDay < horariosMecanico.FinalTurno1.TimeOfDay)
                    {
                        if (horaFinal.TimeOfDay > horariosMecanico.FinalTurno1.TimeOfDay)
                        {
                            horaFinal = horaFinal.Add(horariosMecanico.InicioTurno2 - horariosMecanico.FinalTurno1);
                        }

                    }

                    // Rounds the end time to whole minutes: more than 30 seconds rounds up and 1
                    // to 30 seconds is cut off. Example: 0.33 h from 10:00 ends at 10:19:48, which
                    // becomes 10:20.
                    if (horaFinal.Second > 30)
                    {
                        horaFinal = horaFinal.ZeraSegundos().AddMinutes(1);
                    }
                    else if (horaFinal.Second > 0)
                    {
                        horaFinal = horaFinal.ZeraSegundos();
                    }

                    servico.HoraFim = horaFinal;
                    // The percentage is the quantity share rounded to 2 decimals, so 1 of 3 gives
                    // 0.33, and the rounded shares need not add up to 1.
                    servico.PercentualRateio = (servico.Quantidade / quantidadeTotal).Arredonda(2);
                    // Chaining from the rounded, break-adjusted end keeps consecutive lines from
                    // overlapping.
                    dtaLancamento = servico.HoraFim.Value;
                }
            }

            return servicosOs;
        }

        /// <summary>
        /// Reads the lines again, through the caller's transaction so that CDT rows written earlier
        /// in it are seen. It then recomputes the percentages from the hours actually stored rather
        /// than from quantity.
        /// </summary>
        public List<OfiServicoOsCdtModel> CalculaRateioServicosSalvos(CalculaRateioOfiServicoRequestModel request, IDbTransaction transaction = null)
        {
            var registrosSel = ObterServicosOsCDT(request.Empresa, request.Revenda, request.NroOs, transaction);
            registrosSel.RemoveAll(s => !request.Servicos.Exists(ps => s.Servico == ps.Servico && s.NroLancamento == ps.NroLancamento));
            // CalculaPercentuais returns one value per hour figure, and the values are assigned
            // back by position. The list order therefore has to stay unchanged between these two
            // steps.
            var percentuais = CNPUtils.CalculaPercentuais(registrosSel.Select(s => s.HoraLancada).ToList(), 2);
            for (int i = 0; i < registrosSel.Count; i++)
            {
                registrosSel[i].PercentualRateio = percentuais[i];
            }

            return registrosSel;
        }

        /// <summary>
        /// Computes the spread, writes one CDT period per unsaved line and hands the saved result
        /// to the multiple-services module, all in one transaction. It returns a fixed success
        /// message.
        /// </summary>
        public string SalvaRateioServicoOs(CalculaRateioOfiServicoRequestModel request)
        {
            // Validation and calculation happen before the transaction begins, so a refused
            // mechanic or invalid services throw without opening one.
            var registrosSel = CalculaRateioServicosOs(request);
            var ofiCdtModulo = new OfiCdtModulo(DbContext);
            // The section comes from the mechanic's record and is used below as both the
            // mechanic's and the service's section.
            var secao = new OfiMecanicoModulo().ObterOfiMecanico(request.Empresa, request.Revenda, request.Mecanico).SecaoOficina;
            var transaction = DbContext.BeginTrasaction();

            try
            {
                foreach (var registroSel in registrosSel)
                {
                    if (registroSel.SalvoCdt)
                    {
                        continue;
                    }

                    // The service type is read per line inside the transaction and passed to both
                    // the open and the close calls.
                    var tipoServico = ObterTipoServico(request.Empresa, request.Revenda, request.NroOs, registroSel.NroLancamento, transaction);

                    // Each unsaved service is opened and then closed at once with the computed start and
                    // end times, with normal hour type 'N'. The mechanic's section is used for
                    // both the mechanic and the service.
                    ofiCdtModulo.BtnOkInicioCdt(new BtnOkInicioCdtRequest
                    {
                        CodigoMecanico = request.Mecanico,
                        DataInicioCdt = registroSel.HoraInicio,
                        Empresa = request.Empresa,
                        Revenda = request.Revenda,
                        MaoDeObra = registroSel.MaoDeObra,
                        NroLancamento = registroSel.NroLancamento,
                        NroOs = request.NroOs,
                        Servico = registroSel.Servico,
                        Quantidade = registroSel.Quantidade,
                        SecaoMecanico = secao,
                        SecaoServico = secao,
                        TipoServico = tipoServico,
                        TipoHora = 'N',
                        OutrosServicosOs = new List<OutrosServicosOsCdt>()
                    }, transaction);

                    // The close call is given this line as the only in-progress service, marked to
                    // be closed (Encerrar 'S') and not kept open. Its end time is the one computed
                    // by the spread.
                    ofiCdtModulo.BotaoEncerrarModalCdt(new BotaoEncerrarModalCdt
                    {
                        CodigoMecanico = request.Mecanico,
                        DataInicioCdt = registroSel.HoraInicio.Value,
                        HoraFinal = registroSel.HoraFim.Value,
                        Empresa = request.Empresa,
                        Revenda = request.Revenda,
                        NroLancamento = registroSel.NroLancamento,
                        NroOs = request.NroOs,
                        PerguntaPararTodosServicos = "N",
                        PerguntaPecasNaoUtilizadas = "S",
                        ParametroCdt = new OfiParametroCDTModel(),
                        ServicosEmAndamento = new List<RetornaSqlOutrosServicosAnd>()
                            {
                                new RetornaSqlOutrosServicosAnd
                                {
                                    // HoraInicio and HoraFim are set for every unsaved line by
                                    // CalculaRateioServicosOs, so reading .Value here relies on
                                    // that earlier pass.
                                    DtaInicioServico = registroSel.HoraInicio.Value,
                                    DtaEncerramento = registroSel.HoraFim,
                                    ManterAberto = 'N',
                                    NroOs = request.NroOs,
                                    NroLancamento = registroSel.NroLancamento,
                                    NroLancamentoSol = registroSel.NroLancamentoSol,
                                    NroSolicitacao = registroSel.NroSolicitacao,
                                    Encerrar = 'S',
                                    Mecanico = request.Mecanico,
                                    Servico = registroSel.Servico,
                                    TipoServico = tipoServico
                                }
                            }
                    }, transaction);
                }

                // Runs after all CDT rows are written, so the percentages it receives come from
                // the saved hours of every requested line, including lines saved before this call.
                var ofiMultiplosServicosModulo = new RennotiaMultiplosServicosModulo(DbContext);
                ofiMultiplosServicosModulo.SalvaRateioMultiplosServicos(request, CalculaRateioServicosSalvos(request, transaction), transaction);

                // Nothing is committed until every line and the multiple-services step succeed.
                // Any exception rolls back all of the CDT writes together.
                DbContext.CommitTransaction(transaction);
                return "CDT Salvo com sucesso!";
            }
            catch
            {
                // After the rollback the original exception is rethrown unchanged, so callers see
                // the failure with its own message and status code.
                DbContext.RollbackTransaction(transaction);
                throw;
            }
        }

        /// <summary>
        /// Builds and runs a single-choice lookup of the services on an origin order, showing
        /// service code and short description. A missing origin order number throws a 412
        /// BeltaroException before any query runs.
        /// </summary>
        public SelRegistro SelRegistroServicoOrigem(SelRegistroOfiServicoOrigemRequest pFiltro)
        {
            if (pFiltro.NroOsOrigem == null)
            {
                throw new BeltaroException("Nenhuma O.S de Origem selecionada", null, 412);
            }

            // The filter uses only company and origin order number, not dealer, so lines from any
            // dealer of the company with that order number are listed.
            var sql = @"select OSO.SERVICO, OMO.DES_RESUMIDA
                           from OFI_SERVICO_OS OSO
                          inner join OFI_SERVICO OS on(OS.EMPRESA = OSO.EMPRESA and
                                                       OS.SERVICO = OSO.SERVICO)
                          inner join OFI_MAODEOBRA OMO on(OMO.EMPRESA = OS.EMPRESA and
                                                          OMO.MAODEOBRA = OS.MAODEOBRA)
                      where OSO.EMPRESA = :Empresa
                        and OSO.NRO_OS = :NroOsOrigem";

            SelRegistro reg = new SelRegistro();
            reg.fCaption = "Seleção de Serviço";
            reg.fChaveTipoString = false;
            reg.fCampoChave = "Serviço";
            reg.fCampoDescricao = "Descrição";
            reg.fSeparadorCampo = ".";
            reg.fSeparadorRegistro = ",";
            reg.fCommandText = sql;
            reg.Colunas = new string[] { "Serviço", "Descrição" };
            reg.fIndice = 0;
            reg.fMultiplaEscolha = false;
            reg.fSelecionados = pFiltro.Selecionados;
            // The anonymous object's property names Empresa and NroOsOrigem match the :Empresa and
            // :NroOsOrigem placeholders in the SQL.
            reg.Parameters = new { pFiltro.Empresa, pFiltro.NroOsOrigem };

            SelRegistro retorno = reg;
            // retorno is the same object as reg, so execute fills the descriptor that is returned.
            retorno.execute();

            return retorno;
        }

        /// <summary>
        /// Returns quantity times unit value for each service line of a contact, skipping lines
        /// with SITUACAO 'B'. In SQL the product is null when either factor is null, which the
        /// nullable element type allows.
        /// </summary>
        public List<decimal?> RetornaValServicos(int empresa, int revenda, long contato)
        {
            return DbContext.ObterListaScalar<decimal?>(@" select ( QUANTIDADE * VAL_SERVICO)  VAL_SERVICO
                       from OFI_SERVICO_OS 
                      where EMPRESA  = :empresa
                        and REVENDA  = :revenda
                        and CONTATO  = :contato
                        and SITUACAO <> 'B'  ",
                                                        new
                                                        {
                                                            empresa,
                                                            revenda,
                                                            contato,
                                                        });
        }

        /// <summary>
        /// Returns the raw quantities with the same contact and status filter as
        /// RetornaValServicos, one value per line.
        /// </summary>
        public List<decimal?> RetornaQuantidadeServicos(int empresa, int revenda, long contato)
        {
            return DbContext.ObterListaScalar<decimal?>(@"select QUANTIDADE
                       from OFI_SERVICO_OS 
                      where EMPRESA  = :empresa
                        and REVENDA  = :revenda
                        and CONTATO  = :contato
                        and SITUACAO <> 'B'",
                                                        new
                                                        {
                                                            empresa,
                                                            revenda,
                                                            contato,
                                                        });
        }
    }
}
