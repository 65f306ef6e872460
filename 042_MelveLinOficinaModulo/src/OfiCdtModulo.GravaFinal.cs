/*
 * Closes a mechanic's open OFI_CDT time records when a service ends, and splits the work across
 * the shift breaks that fall between the record's start and the closing time. GravaFinalCdt drives
 * the flow. First it closes the open record at the end of turn 1 and reopens it at the start of
 * turn 2, then closes it again at the second interval. After that it closes the final record at
 * the closing date and updates the related programming, order and mechanic rows. request.UltimoCdt
 * is shared state: each step closes the 'A' row whose DTA_INICIO equals it, then moves it to the
 * start of the next row. Change logs are written before each update because they read values that
 * the update overwrites.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.DTO.Interfaces.Oficina;

namespace MelveLin.Oficina.Modulo
{
    public partial class OfiCdtModulo : BaseModulo
    {
        /// <summary>
        /// Does nothing unless request.GravaFinalCdt is set. Every write takes the optional
        /// transaction, so the caller can commit or roll back all of them together.
        /// </summary>
        private void GravaFinalCdt(GravaFinalCdtRequest request, string usaRateio, bool manterAberto, IOfiTorreControleInterface modulo, IDbTransaction transaction = null)
        {
            var funcoesGerais = new FuncoesGerais();
            var ofiMecanicoModulo = new OfiMecanicoModulo();
            var modGerRevendaModulo = new GerRevendaModulo();
            if (request.GravaFinalCdt)
            {

                // When lunch-hour closing is requested, the closing date is recalculated first, so
                // the break comparisons below use the adjusted value.
                if (request.EncerrarServicoHoraLanche)
                {
                    request.DadosPrincipais.DtaEncerramento = ManipulaDtaEncerramento(request);
                }

                // Sets the start time of the currently open record, which is the key that every
                // later close step uses to find the 'A' row.
                request.UltimoCdt = ValidaIntervalo(request, modulo, transaction);

                //Insere Cdt referente ao 1º intervalo (final turno 1 - inicio turno 2)
                if (request.UltimoCdt.Value.TimeOfDay < request.FinalTurno1.Value.TimeOfDay)
                {
                    // The first break is split only when the record started before turn 1 ended
                    // and the closing time is after turn 2 starts. Example: turn 1 ends 12:00,
                    // turn 2 starts 13:00, record started 10:00, closing 17:00. The row is closed
                    // at 12:00 and reopened at 13:00.
                    if (request.DadosPrincipais.DtaEncerramento.TimeOfDay > request.InicioTurno2.Value.TimeOfDay)
                    {
                        // Skips the split when the turns overlap, because that would leave no gap
                        // to cut out.
                        if (request.FinalTurno1.Value.TimeOfDay <= request.InicioTurno2.Value.TimeOfDay)
                        {
                            // Must run before DataAuxiliarCdt, because it reads the row while its
                            // SITUACAO is still 'A'.
                            GravaLogALteracaoCadastroDatas(request, true, modulo, transaction);
                            // UltimoCdt becomes InicioTurno2, so the next check compares against
                            // the reopened record.
                            request.UltimoCdt = DataAuxiliarCdt(request, modulo, transaction);
                        }
                    }
                }

                // A second split is made only when the current record started before
                // InicioIntervalo2 and the closing time is after it. Continuing the example with
                // an interval at 15:00, the 13:00 row is closed at 15:00.
                if (request.UltimoCdt.Value.TimeOfDay < request.InicioIntervalo2.Value.TimeOfDay)
                {
                    if (request.DadosPrincipais.DtaEncerramento.TimeOfDay > request.InicioIntervalo2.Value.TimeOfDay)
                    {
                        GravaLogALteracaoCadastroDatas(request, false, modulo, transaction);
                        AlteraDataEncerramentoSituacaoAeF(request.DadosPrincipais.Empresa, request.DadosPrincipais.Revenda,
                            request.DadosPrincipais.Mecanico, request.InicioIntervalo2.Value, request.UltimoCdt.Value, modulo, transaction);

                        // The returned start becomes the new key for the final close below.
                        request.UltimoCdt = InsereSeTempoParadoEInicioTurno(request, false, modulo, transaction);
                    }
                }

                // Records the SITUACAO change from A to F for the final close that follows.
                funcoesGerais.GravaLogAlteracao(request.DadosPrincipais.Empresa, request.DadosPrincipais.Revenda, "A",
                    "OFI_CDT", "A", "F", "SITUACAO", transaction);
                // Closes whatever record is still open at the real closing date. HORA_REAL is
                // computed from UltimoCdt up to that date.
                AlteraDataEncerramentoSituacaoAeF(request.DadosPrincipais.Empresa, request.DadosPrincipais.Revenda,
                    request.DadosPrincipais.Mecanico, request.DadosPrincipais.DtaEncerramento, request.UltimoCdt.Value, modulo, transaction);
                // Runs after the close, so the hour query inside it sees the finished rows.
                ObtemEAtualizaNroLancamentoSol(request, transaction);

                //Atualiza hora padrão cobrada
                AtualizaHoraPadraoCobradaZero(request.DadosPrincipais, request.UltimoCdt.Value, usaRateio, transaction);

                // Passes "N" for the mechanic's open-record flag, using the closing date as the
                // reference time.
                ofiMecanicoModulo.AtualizaMecanicoCdtAbertoSim(request.DadosPrincipais.Empresa, request.DadosPrincipais.Revenda, request.DadosPrincipais.Mecanico, request.DadosPrincipais.DtaEncerramento, "N", transaction);

                // Builds a separate request that carries only the listed properties, so any
                // property not listed keeps its default in the copy.
                var selecionaEAtualizaCdtOsRequest = new GravaFinalCdtRequest
                {
                    DadosPrincipais = request.DadosPrincipais,
                    GravaInicioCdt = request.GravaInicioCdt,
                    GravaTempoParado = request.GravaTempoParado,
                    UltimoCdt = request.UltimoCdt,
                    InicioIntervalo1 = request.InicioIntervalo1,
                    FinalIntervalo1 = request.FinalIntervalo1,
                    InicioIntervalo2 = request.InicioIntervalo2,
                    FinalIntervalo2 = request.FinalIntervalo2,
                    FinalTurno1 = request.FinalTurno1,
                    FinalTurno2 = request.FinalTurno2,
                    InicioTurno2 = request.InicioTurno2,
                    ServicoImprodutivo = request.ServicoImprodutivo,
                    GravaFinalCdt = request.GravaFinalCdt,
                    EncerrarServicoHoraLanche = request.EncerrarServicoHoraLanche
                };

                SelecionaEAtualizaCdtOS(selecionaEAtualizaCdtOsRequest, manterAberto, transaction);

                // The order's conclusion date is written only for the brand code compared here,
                // and it is set to the start time of the last record.
                if (modGerRevendaModulo.ObterMarca(request.DadosPrincipais.Empresa, request.DadosPrincipais.Revenda, null) == "GM")
                {
                    AtualizaDtaConclusao(request.DadosPrincipais.Empresa, request.DadosPrincipais.Revenda, request.DadosPrincipais.NroOs, request.UltimoCdt.Value, transaction);
                }
            }


        }

        /// <summary>
        /// Sets DTA_CONCLUSAO on the single service order identified by company, dealership and
        /// order number.
        /// </summary>
        private void AtualizaDtaConclusao(int empresa, int revenda, int nroOs, DateTime ultimoCdt, IDbTransaction transaction = null)
        {
            DbContext.Execute(@"UPDATE OFI_ORDEM_SERVICO SET DTA_CONCLUSAO = :ultimoCdt
                                  where EMPRESA = :empresa
                                    and REVENDA = :revenda
                                    and NRO_OS = :nroOs", new { ultimoCdt, empresa, revenda, nroOs}, transaction);
        }

        /// <summary>
        /// Chooses the launch number used to update the workshop programming, then logs the hour
        /// changes.
        /// </summary>
        private void ObtemEAtualizaNroLancamentoSol(GravaFinalCdtRequest request, IDbTransaction transaction = null)
        {
            var programacaoOficinaModulo = new OfiProgramacaoOficinaModulo();
            var gerRevendaModulo = new GerRevendaModulo();
            // Starts at 0 so that the fallback below applies when no brand-specific lookup is
            // made.
            int? nroLancamento = 0;

            // The programming table is looked up only for this brand code. For other brands the
            // request's own launch number is used.
            if (gerRevendaModulo.ObterMarca(request.DadosPrincipais.Empresa, request.DadosPrincipais.Revenda, transaction) == "TOYO")
            {
                var nroLancamentRetorno = programacaoOficinaModulo.RetornaNroLancamentoOfiProgramacaoOficina(request.DadosPrincipais.Empresa, request.DadosPrincipais.Revenda,
                    request.DadosPrincipais.Mecanico, request.DadosPrincipais.NroOs, request.DadosPrincipais.NroSolicitacao, request.DadosPrincipais.NroLancamento,
                    transaction);
                // A null result leaves nroLancamento at 0, which the next check replaces.
                if (nroLancamentRetorno.HasValue)
                {
                    nroLancamento = nroLancamentRetorno;
                }
            }

            // A lookup that returns 0 is also treated as "not found" and falls back to the
            // request's number.
            if (nroLancamento == 0)
            {
                nroLancamento = request.DadosPrincipais.NroLancamento;
            }
            
            programacaoOficinaModulo.AtualizaSituacaoEProgramacaoOficina(request.DadosPrincipais.Empresa, request.DadosPrincipais.Revenda, request.DadosPrincipais.Mecanico, 
                request.DadosPrincipais.NroOs, nroLancamento.Value, request.DadosPrincipais.NroSolicitacao, transaction);

            GravaLogAlteracaoCadastroHoraCobradaReal(request, transaction);
        }

        /// <summary>
        /// Reads HORA_COBRADA and HORA_REAL from the mechanic's OFI_CDT rows for this order. Only
        /// rows started between the service's DTA_INICIO_SERVICO and UltimoCdt are considered. It
        /// then writes change-log entries from those stored values toward the values in the
        /// request.
        /// </summary>
        public void GravaLogAlteracaoCadastroHoraCobradaReal(GravaFinalCdtRequest request, IDbTransaction transaction = null)
        {
            var funcoesGerais = new FuncoesGerais();
            var horaCobradaReal = DbContext.Obter<HoraCobradaRealAuxiliar>(@"SELECT HORA_COBRADA HoraCobrada,
                                                                    HORA_REAL HoraReal
                                                               from OFI_CDT
                                                              where EMPRESA = :empresa
                                                                and REVENDA = :revenda
                                                                and MECANICO = :mecanico
                                                                and NRO_OS = :nroOs
                                                                and DTA_INICIO >= (SELECT DTA_INICIO_SERVICO from OFI_SERVICO_OS
                                                                                    where EMPRESA = :empresa
                                                                                      and REVENDA = :revenda
                                                                                      and NRO_OS = :nroOs
                                                                                      and NRO_LANCAMENTO = :nroLancamento )
                                                                and DTA_INICIO < :ultimoCdt",
                new
                {
                    request.DadosPrincipais.Empresa,
                    request.DadosPrincipais.Revenda,
                    request.DadosPrincipais.Mecanico,
                    request.DadosPrincipais.NroOs,
                    nroLancamento = request.DadosPrincipais.NroLancamento,
                    request.UltimoCdt
                }, transaction);

            // When no row matches, nothing is logged.
            if (horaCobradaReal != null)
            {
                // Logs the stored real hours as the old value, with the request's HoraReal as the
                // new value.
                if (horaCobradaReal.HoraReal != null || horaCobradaReal.HoraReal > 0)
                {
                    funcoesGerais.GravaLogAlteracao(request.DadosPrincipais.Empresa,
                        request.DadosPrincipais.Revenda,
                        "A",
                        "OFI_CDT",
                        horaCobradaReal.HoraReal.ToString(),
                        '0',
                        request.DadosPrincipais.HoraReal,
                        transaction);
                }

                // Same logging step as above, this time for charged hours.
                if (horaCobradaReal.HoraCobrada != null || horaCobradaReal.HoraCobrada > 0)
                {
                    funcoesGerais.GravaLogAlteracao(request.DadosPrincipais.Empresa,
                        request.DadosPrincipais.Revenda,
                        "A",
                        "OFI_CDT",
                        horaCobradaReal.HoraCobrada.ToString(),
                        '0',
                        request.DadosPrincipais.HoraCobrada,
                        transaction);
                }
            }
        }

        /// <summary>
        /// Logs the changes that the next break close will make to the open row. These are the
        /// recomputed real hours, the new closing date and the A to F status change.
        /// </summary>
        private void GravaLogALteracaoCadastroDatas(GravaFinalCdtRequest request, bool usaFinalTurno, IOfiTorreControleInterface modulo, IDbTransaction transaction = null)
        {
            var funcoesGerais = new FuncoesGerais();
            // Reads the row that is still open at UltimoCdt, so this must run before
            // AlteraDataEncerramentoSituacaoAeF closes it.
            var retorno = SelecionaDataEncerramentoHoraReal(request.DadosPrincipais.Empresa, request.DadosPrincipais.Revenda,
                request.DadosPrincipais.Mecanico, request.UltimoCdt, transaction);
            DateTime? finalTurno;

            // true means the row is being cut at the end of turn 1. false means it is cut at the
            // start of the second interval.
            if (usaFinalTurno)
            {
                finalTurno = request.FinalTurno1;
            }
            else
            {
                finalTurno = request.InicioIntervalo2;
            }


            // With no open row at that start time, no entry is written.
            if (retorno != null)
            {
                // Compares the hours the close will store with the stored hours. A null stored
                // value counts as 0, so a real change from zero is still logged.
                if (!funcoesGerais.ComparaPontoFlutuante(modulo.CalculaHoraReal(request.DadosPrincipais.Empresa,
                        request.DadosPrincipais.Revenda, request.DadosPrincipais.Mecanico,
                        request.UltimoCdt.Value, finalTurno.Value), retorno.HoraReal ?? 0))
                {
                    funcoesGerais.GravaLogAlteracao(request.DadosPrincipais.Empresa,
                        request.DadosPrincipais.Revenda,
                        "A",
                        "OFI_CDT",
                        retorno.HoraReal.ToString(),
                        modulo.CalculaHoraReal(request.DadosPrincipais.Empresa,
                            request.DadosPrincipais.Revenda, request.DadosPrincipais.Mecanico,
                            request.UltimoCdt.Value, finalTurno.Value),
                        retorno.HoraReal,
                        transaction);
                }

                // Logs the closing date only when it actually differs from the break boundary.
                if (retorno.DtaEncerramento != finalTurno)
                {
                    funcoesGerais.GravaLogAlteracao(request.DadosPrincipais.Empresa,
                        request.DadosPrincipais.Revenda,
                        "A",
                        "OFI_CDT",
                        retorno.DtaEncerramento.ToString(),
                        finalTurno,
                        retorno.DtaEncerramento,
                        transaction);
                }

                // Logged whenever an open row exists, because the close always sets SITUACAO to
                // 'F'.
                funcoesGerais.GravaLogAlteracao(request.DadosPrincipais.Empresa,
                    request.DadosPrincipais.Revenda,
                    "A",
                    "OFI_CDT",
                    "A",
                    "F",
                    "SITUACAO",
                    transaction);
            }
        }

        /// <summary>
        /// Splits the open record around the turn-1/turn-2 gap. It closes the row at FinalTurno1,
        /// then lets InsereSeTempoParadoEInicioTurno insert any idle-time row and return the new
        /// start. Finally it copies every record found for that start into new open rows beginning
        /// at InicioTurno2. Returns InicioTurno2, which the caller stores as the new UltimoCdt.
        /// </summary>
        public DateTime? DataAuxiliarCdt(GravaFinalCdtRequest request, IOfiTorreControleInterface modulo, IDbTransaction transaction = null)
        {
            AlteraDataEncerramentoSituacaoAeF(request.DadosPrincipais.Empresa, request.DadosPrincipais.Revenda,
                request.DadosPrincipais.Mecanico, request.FinalTurno1.Value, request.UltimoCdt.Value, modulo, transaction);

            // Overwrites UltimoCdt, so the lookup below keys on the row that was just inserted and
            // not on the one just closed.
            request.UltimoCdt = InsereSeTempoParadoEInicioTurno(request, true, modulo, transaction);

            var ofiCdtModel = new OfiCdtModel
            {
                Empresa = request.DadosPrincipais.Empresa,
                Revenda = request.DadosPrincipais.Revenda,
                Mecanico = request.DadosPrincipais.Mecanico,
                DataInicio = request.UltimoCdt.Value,
                Sequencia = request.DadosPrincipais.Sequencia,
            };

            List<OfiCdtTabela> retornoCdtAtivo;
            // The GravaTempoParado flag decides which record variant ObterRegistroOfiCdt returns.
            if (!request.GravaTempoParado)
            {
                retornoCdtAtivo = ObterRegistroOfiCdt(ofiCdtModel, true, transaction);
            }
            else
            {
                retornoCdtAtivo = ObterRegistroOfiCdt(ofiCdtModel, false, transaction);
            }
            // One new row is inserted per record found. With an empty list nothing is inserted,
            // but InicioTurno2 is still returned.
            foreach (var retornoCdtAtivoModel in retornoCdtAtivo)
            {
                // The new row keeps the service and hour figures and resets the real-time fields:
                // HORA_REAL 0, no closing date, status 'A' and hour type 'N'.
                var inseriOfiCdt = new InsereOfiCdt
                {
                    Empresa = request.DadosPrincipais.Empresa,
                    Revenda = request.DadosPrincipais.Revenda,
                    Mecanico = request.DadosPrincipais.Mecanico,
                    DtaInicio = request.InicioTurno2.Value,
                    NroOs = retornoCdtAtivoModel.NroOs,
                    Servico = retornoCdtAtivoModel.Servico,
                    NroLancamento = retornoCdtAtivoModel.NroLancamento,
                    Sequencia = retornoCdtAtivoModel.Sequencia,
                    SecaoOficina = retornoCdtAtivoModel.SecaoOficina,
                    TipoServico = retornoCdtAtivoModel.TipoServico,
                    ExecutadoSecao = retornoCdtAtivoModel.ExecutadoSecao,
                    HoraReal = 0,
                    DtaEncerramento = null,
                    HoraPadrao = retornoCdtAtivoModel.HoraPadrao,
                    HoraCobrada = retornoCdtAtivoModel.HoraCobrada,
                    HoraMaquina = retornoCdtAtivoModel.HoraMaquina,
                    TipoHora = 'N',
                    Situacao = 'A'
                };

                InsereOfiCdtAuxiliar(inseriOfiCdt, transaction);
            }

            return request.InicioTurno2;
        }

        /// <summary>
        /// Returns the closing date and real hours of the open ('A') row that starts exactly at
        /// ultimoCdt, matched to the second.
        /// </summary>
        public SelecionaDataEncerramentoHoraReal SelecionaDataEncerramentoHoraReal(int empresa, int revenda, int mecanico, 
            DateTime? ultimoCdt, IDbTransaction transaction = null)
        {
            return DbContext.Obter<SelecionaDataEncerramentoHoraReal>(@"SELECT DTA_ENCERRAMENTO DtaEncerramento,
                                               HORA_REAL HoraReal
                                          from OFI_CDT
                                         where EMPRESA = :empresa
                                           and REVENDA = :revenda
                                           and MECANICO = :mecanico
                                           and DTA_INICIO = :ultimoCdt
                                           and SITUACAO = 'A'",
                new
                {
                    empresa,
                    revenda,
                    mecanico,
                    ultimoCdt
                }, transaction);
        }

        /// <summary>
        /// Closes the open row that started at ultimoCdt. The inicioIntervalo1 parameter is simply
        /// the closing timestamp: callers pass FinalTurno1, InicioIntervalo2 or the final closing
        /// date.
        /// </summary>
        private void AlteraDataEncerramentoSituacaoAeF(int empresa, int revenda, int mecanico,
            DateTime inicioIntervalo1, DateTime ultimoCdt, IOfiTorreControleInterface modulo ,IDbTransaction transaction = null)
        {
            // HORA_REAL is computed by the control-tower module over the span from ultimoCdt to
            // the closing time. If no 'A' row matches, the update changes nothing.
            DbContext.Execute(@"UPDATE OFI_CDT set DTA_ENCERRAMENTO = :inicioIntervalo1,
                                                    HORA_REAL = :horaReal,
                                                    SITUACAO = 'F'
                                              where EMPRESA = :empresa
                                                and REVENDA = :revenda
                                                and MECANICO = :mecanico
                                                and DTA_INICIO = :ultimoCdt
                                                and SITUACAO = 'A'",
                new
                {
                    inicioIntervalo1,
                    horaReal = modulo.CalculaHoraReal(empresa,
                        revenda, mecanico,
                        ultimoCdt, inicioIntervalo1),
                    empresa,
                    revenda,
                    mecanico,
                    ultimoCdt
                }, transaction);

        }
    }
}
