/*
 * Records a mechanic's CDT entry for a service order inside one database transaction. GravaCdt
 * works out the sequence, the launch number and the start of any idle gap before opening the
 * transaction. It then optionally writes the service line, applies edits to an existing entry,
 * inserts the start entry, runs the closing steps and commits. The helpers share filtro and change
 * some of its fields in place (AlterarServico, DataEncerramento), so the order in which GravaCdt
 * calls them decides which branches run later. ValidaDataUltimoCdt and GravarTempoParadoInicioCdt
 * fill the time between the mechanic's previous entry and the new start with idle and "LANCHE"
 * entries placed around the schedule's breaks.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Geral;

namespace MelveLin.Oficina.Modulo
{
    public partial class FuncoesGeraisOficinaModulo : BaseModulo
    {
        /// <summary>
        /// Returns true after a commit. A BeltaroException from any step rolls back every write
        /// made through the shared transaction and is thrown again.
        /// </summary>
        public bool GravaCdt(GravaCdtModel filtro)
        {
            OfiCdtModulo OfiCdtModulo = new OfiCdtModulo(DbContext);
            OfiMecanicoModulo OfiMecanicoModulo = new OfiMecanicoModulo(DbContext);
            // Only InicioTurno1 of this schedule is used here, as the default idle-gap start when
            // the mechanic has no earlier entry that day.
            HorariosMecanicoModel Horarios = new OfiHorarioMecanicoModulo().HorariosMecanico(filtro.Empresa, filtro.Revenda, filtro.DataInicio, filtro.Mecanico);
            // A caller-supplied sequence above zero is kept. Otherwise the next one is the highest
            // existing sequence for the mechanic and day plus one, so a returned 3 gives 4.
            int Sequencia = filtro.Sequencia > 0 ? filtro.Sequencia : OfiCdtModulo.VerificaSequenciaCdt(filtro.Empresa,filtro.Revenda, filtro.Mecanico, filtro.DataInicio, null) + 1;
            DateTime? DataInicioSolicitado = filtro.DataInicio;
            // Entries with TipoHora "E" skip the idle-gap calculation, and gravaTempoParado below
            // is false for them too, so no filler entries are written for them.
            if (filtro.TipoHora != "E")
                DataInicioSolicitado = ValidaDataUltimoCdt(filtro, Horarios.InicioTurno1);


            // This is resolved before the transaction opens, but GravaServico takes it by ref and
            // can replace it before the later steps read it.
            int NroLancamento = BuscaNroLancamentoCdt(filtro.Empresa, filtro.Revenda, filtro.NroOs, filtro.Servico, filtro.Mecanico, filtro.NroLancamento);


            // The search window is the whole calendar day of DataInicio, from 00:00:00 to
            // 23:59:59, because AddDays(1) followed by AddSeconds(-1) lands one second before the
            // next midnight.
            DadosCDTPorOs UltimoCdt = OfiCdtModulo.BuscaUltimoCdt(new DadosCdtModel()
            {
                Empresa = filtro.Empresa,
                Revenda = filtro.Revenda,
                Mecanico = filtro.Mecanico,
                DataInicio = filtro.DataInicio.Date,
                DataEncerramento = filtro.DataInicio.Date.AddDays(1).AddSeconds(-1),
            });

            // Idle time is written unless the entry is type "E", or the mechanic is continuing a
            // service (SegueServico) right after an entry that is already closed ('F') on the same
            // day.
            bool gravaTempoParado = filtro.TipoHora != "E" && (!filtro.SegueServico || UltimoCdt == null || UltimoCdt.Situacao != 'F');
            bool inicioCdt = false;
            bool fimCdt = false;
            // Every write below must receive this transaction, so that the commit or rollback
            // covers all of them together.
            IDbTransaction transaction = DbContext.IniciaTransacao();
            try
            {
                #region Grava Servico

                // When GravarServico is set, the service line is written first, so that the
                // updates below find it. The ref argument lets this call set the launch number
                // they use.
                if(filtro.GravarServico)
                    GravaServico(filtro.Empresa, filtro.Revenda, filtro.NroOs, filtro.Mecanico, filtro.Servico,
                        filtro.ExecutadoSecao, filtro.NroSolicitacao, filtro.TipoServico, filtro.Descricao, filtro.ObsMecanico,
                        (Decimal)filtro.HoraCobrada, (Decimal)filtro.ValorUnitario, ref NroLancamento, true, transaction);

                #endregion

                // This must run before the AlterarServico test. When it acts (an edit, Situacao
                // "A", a closing date and an order above zero), it sets filtro.AlterarServico to
                // false. GravaCdt then takes the else branch, where Situacao "A" makes fimCdt true
                // and the entry is closed.
                VerificaAlterarServicoSituacaoOs(filtro, Sequencia, NroLancamento, transaction);

                // An edit to an existing entry runs the three change helpers and leaves inicioCdt
                // and fimCdt false, so no start or closing steps follow.
                if (filtro.AlterarServico)
                {
                    AlterarServicoCdtSemOs(filtro, Sequencia, NroLancamento, transaction);
                    AlterarServicoCdtComOs(filtro, Sequencia, NroLancamento, transaction);
                    AlterarServicoCdtComOsLancamento(filtro, NroLancamento, transaction);
                }
                else
                {
                    // Situacao "" (new) or "F" (opened and closed in one call) inserts the start
                    // entry; "A" (already open) does not.
                    inicioCdt = filtro.Situacao == "" || filtro.Situacao == "F";
                    // Closing happens for "A", for "F", and for a new entry that already carries a
                    // real closing date. For example, Situacao "" with DataEncerramento left at
                    // DateTime.MinValue only opens the entry. Any other Situacao value sets
                    // neither flag.
                    fimCdt = filtro.Situacao == "A" || filtro.Situacao == "F" || (filtro.Situacao == "" && filtro.DataEncerramento != null && filtro.DataEncerramento > DateTime.MinValue);
                }

                if(inicioCdt)
                {
                    // Filler entries must be written before the new start entry so that they cover
                    // the time up to filtro.DataInicio.
                    GravarTempoParadoInicioCdt(filtro, DataInicioSolicitado, gravaTempoParado, transaction);
                    GravarInicioCdt(filtro, Sequencia, NroLancamento, transaction);
                     // Once the start entry is written, the closing steps measure from this
                     // entry's own start instead of from the end of the previous entry.
                     DataInicioSolicitado = filtro.DataInicio;
                }

                if (fimCdt)
                {
                    // The returned value replaces filtro.DataEncerramento before any closing step
                    // reads it.
                    filtro.DataEncerramento = FecharServicoLanche(filtro);
                    // The three closing steps are chained: each takes the start date returned by
                    // the one before, so their order follows the day's schedule (interval 1, end
                    // of shift 1, interval 2).
                    DataInicioSolicitado = GravarFinalCdtAntesIntervalo1(filtro, Sequencia, DataInicioSolicitado, gravaTempoParado, transaction);
                    DataInicioSolicitado = GravarFinalCdtAntesFinalTurno1(filtro, Sequencia, DataInicioSolicitado, gravaTempoParado, transaction);
                    DataInicioSolicitado = GravarFinalCdtAntesIntervalo2(filtro, Sequencia, DataInicioSolicitado, gravaTempoParado, transaction);
                    // The (DateTime) casts in this block need DataInicioSolicitado to be non-null
                    // by this point; a null value throws InvalidOperationException.
                    AtualizarProgramacaoOficinaCdt(filtro, NroLancamento, (DateTime)DataInicioSolicitado, transaction);
                    UsaRateioMultServCdt(filtro, NroLancamento, (DateTime)DataInicioSolicitado, transaction);
                    // After a close, the mechanic is flagged with 'N' and the closing time is
                    // stored as the last closed entry.
                    OfiMecanicoModulo.AtualizaCdtAberto(filtro.Empresa, filtro.Revenda, filtro.Mecanico, 'N', transaction);
                    OfiMecanicoModulo.AtualizaUltimoCdtFechado(filtro.Empresa, filtro.Revenda, filtro.Mecanico, (DateTime)filtro.DataEncerramento, transaction);
                    AtualizaServicoFinalCdt(filtro, Sequencia, NroLancamento, (DateTime)DataInicioSolicitado, transaction);
                    AtualizaDataConclusaoCdt(filtro, (DateTime)DataInicioSolicitado, transaction);
                }

                // The order's change date is updated on every path, including edits that neither
                // open nor close an entry.
                AtualizaDataAlteracaoOsCdt(filtro, transaction);
                DbContext.FazCommit(transaction);
                return true;
            }
            catch (BeltaroException _ex)
            {
                DbContext.FazRollback(transaction);
                // A new BeltaroException is thrown with the same message and status code, after
                // the rollback.
                throw new BeltaroException(_ex.Message, statusCode: _ex.GetStatusCode());
            }

        }

        /// <summary>
        /// A launch number above zero is returned unchanged. Zero is looked up first for this
        /// mechanic and then with mechanic 0. If both lookups return 0, the result is 0.
        /// </summary>
        public int BuscaNroLancamentoCdt(int Empresa, int Revenda, int NroOs, int Servico, int Mecanico, int NroLancamento)
        {
            OfiServicoOSModulo OfiServicoOSModulo = new OfiServicoOSModulo();
            if (NroLancamento == 0)
                NroLancamento = OfiServicoOSModulo.BuscaNroLancamentoN(Empresa, Revenda, NroOs, Servico, Mecanico);

            if (NroLancamento == 0)
                NroLancamento = OfiServicoOSModulo.BuscaNroLancamentoN(Empresa, Revenda, NroOs, Servico, 0);

            return NroLancamento;
        }


        /// <summary>
        /// Returns the time from which idle time should be counted before the new entry. It
        /// searches the same one-day window as GravaCdt, and the Horario argument supplies the
        /// default start for the first entry of the day.
        /// </summary>
        public DateTime? ValidaDataUltimoCdt(GravaCdtModel Filtro, DateTime Horario)
        {
            OfiCdtModulo OfiCdtModulo = new OfiCdtModulo();
            DateTime? DataInicioSolicitado;
            DadosCDTPorOs UltimoCdt = OfiCdtModulo.BuscaUltimoCdt(new DadosCdtModel() {
                Empresa = Filtro.Empresa,
                Revenda = Filtro.Revenda,
                Mecanico = Filtro.Mecanico,
                DataInicio = Filtro.DataInicio.Date,
                DataEncerramento = Filtro.DataInicio.Date.AddDays(1).AddSeconds(-1),
            });
            //Se é o primeiro CDT do dia
            DataInicioSolicitado = UltimoCdt == null ? Filtro.DataInicio.Date + Horario.TimeOfDay : UltimoCdt.DtaEncerramento;
            // Não é o primeiro CDT do dia, e o último não é encerrado nesse dia, não pode iniciar, caso venha de manhã e o último de ontem era de noite, não pode passar
            //Exemplo: Último CDT foi encerrado hoje as 19h00, começar o dia amanhã as 07h00
            if (UltimoCdt != null && UltimoCdt.Situacao == 'F' && UltimoCdt.DtaInicio != Filtro.DataInicio)
            {
                // For a closed previous entry whose start differs from the requested start, a
                // request that carries a closing date counts from its own start, so no gap is
                // filled.
                if (Filtro.DataEncerramento != null)
                    DataInicioSolicitado = Filtro.DataInicio;
            }

            // A null value here can only come from a previous entry that has no closing time,
            // because the no-entry case always yields a date. The previous entry's start is used
            // instead.
            if (DataInicioSolicitado == null)
                DataInicioSolicitado = UltimoCdt.DtaInicio;

            // Continuing a service right after a closed entry starts the gap at the requested
            // start, leaving no idle time.
            if (Filtro.SegueServico && UltimoCdt != null && UltimoCdt.Situacao == 'F')
                DataInicioSolicitado = Filtro.DataInicio;

            return DataInicioSolicitado;
        }

        /// <summary>
        /// Handles an edit of an open entry that is being closed on a service order. It rewrites
        /// the entry's hours, the order's service line and the requested service, then clears
        /// filtro.AlterarServico so that GravaCdt closes the entry instead of running the other
        /// edit helpers.
        /// </summary>
        public void VerificaAlterarServicoSituacaoOs(GravaCdtModel filtro, int sequenciaCdt, int nroLancamentoCdt, IDbTransaction transaction)
        {
            if (filtro.AlterarServico && filtro.Situacao == "A" && filtro.DataEncerramento != null)
            {
                if (filtro.NroOs > 0)
                {
                    OfiCdtModulo ofiCdtModulo = new OfiCdtModulo(DbContext);
                    OfiServicoOSModulo ofiServicoOSModulo = new OfiServicoOSModulo(DbContext);
                    OfiServicoSolicitadoModulo ofiServicoSolicitadoModulo = new OfiServicoSolicitadoModulo(DbContext);

                    OfiParametroCDTModel parametrosCDT = new OfiParametroCDTModulo().GetParametroCDT(filtro.Empresa, filtro.Revenda);
                    filtro.AlterarServico = false;
                    // When the CDT parameter AtualizarServicoPeloCDT is "S", the hours worked
                    // (HoraReal) are billed; otherwise the caller's HoraCobrada is billed.
                    double horaCobrada = parametrosCDT.AtualizarServicoPeloCDT == "S" ? filtro.HoraReal : filtro.HoraCobrada;

                    DadosCdtModel dadosCdt = ofiCdtModulo.ObterDadosCdt(filtro.Empresa, filtro.Revenda, filtro.Mecanico, filtro.DataInicio, null, null, transaction);

                    if (dadosCdt != null)
                    {
                        // The log key joins company, branch, mechanic, start and sequence with
                        // hyphens, so that each logged change points to one entry.
                        string labelLog = $"{filtro.Empresa}-{filtro.Revenda}-{filtro.Mecanico}-{filtro.DataInicio}-{sequenciaCdt}";

                        // Stored hours that are null are compared as 0. A change is logged only
                        // when the value differs, and the log is written before the new values are
                        // saved.
                        if (dadosCdt.HoraPadrao.GetValueOrDefault(0) != (decimal)filtro.HoraPadrao)
                            funcoesGerais.GravaLogAlteracao(filtro.Empresa, filtro.Revenda, "A", "OFI_CDT", labelLog, dadosCdt.HoraPadrao.GetValueOrDefault(0), (decimal)filtro.HoraPadrao);

                        if (dadosCdt.HoraCobrada.GetValueOrDefault(0) != (decimal)filtro.HoraCobrada)
                            funcoesGerais.GravaLogAlteracao(filtro.Empresa, filtro.Revenda, "A", "OFI_CDT", labelLog, dadosCdt.HoraCobrada.GetValueOrDefault(0), (decimal)filtro.HoraCobrada);

                        dadosCdt.HoraPadrao = (decimal)filtro.HoraPadrao;
                        // The stored HoraCobrada is the value chosen from the parameter, which may
                        // be HoraReal rather than the caller's HoraCobrada that was compared in
                        // the log above.
                        dadosCdt.HoraCobrada = (decimal)horaCobrada;
                        dadosCdt.Sequencia = sequenciaCdt;

                        ofiCdtModulo.AtualizaHorasCdt(dadosCdt, transaction);
                    }

                    OfiServicoOSModel servicoOs = new OfiServicoOSModel
                    {
                        Empresa = filtro.Empresa,
                        Revenda = filtro.Revenda,
                        NroOS = filtro.NroOs,
                        NroLancamento = nroLancamentoCdt,
                        Descricao = filtro.Descricao,
                        OBSMecanico = filtro.ObsMecanico,
                        Quantidade = (decimal)horaCobrada,
                        ValServico = (decimal)filtro.ValorUnitario,
                    };

                    // The service line receives the same billed hours as Quantidade, so the entry
                    // and the order line stay in step.
                    ofiServicoOSModulo.AtualizaServicoOsGravaCdt(servicoOs, transaction);

                    OfiServicoOSModel sevicoOsCdt = ofiServicoOSModulo.ObterOfiServicoOsCdt(filtro.Empresa, filtro.Revenda, filtro.Mecanico, filtro.DataInicio, sequenciaCdt, transaction);

                    // The requested service is updated only when the entry is linked to an order
                    // line; otherwise this step is skipped silently.
                    if (sevicoOsCdt != null)
                    {
                        ofiServicoSolicitadoModulo.AtualizaQuantidadeOfiServicoSolicitado(filtro.Empresa, filtro.Revenda, sevicoOsCdt.Contato, sevicoOsCdt.NroSolicitacao, sevicoOsCdt.NroLancamentoSOL, horaCobrada, transaction);
                        ofiServicoSolicitadoModulo.AtualizarValorOfiServicoSolicitado(filtro.Empresa, filtro.Revenda, sevicoOsCdt.Contato, sevicoOsCdt.NroSolicitacao, sevicoOsCdt.NroLancamentoSOL, filtro.ValorUnitario, transaction);
                    }
                }
            }
        }




        /// <summary>
        /// Applies to entries without a service order (NroOs 0): only the service type and the
        /// executing section are rewritten. A missing entry changes nothing.
        /// </summary>
        public void AlterarServicoCdtSemOs(GravaCdtModel filtro,int sequenciaCdt, int nroLancamentoCdt, IDbTransaction transaction)
        {
            if (filtro.NroOs == 0)
            {
                OfiCdtModulo OfiCdtModulo = new OfiCdtModulo(DbContext);
                DadosCdtModel DadosCdt = OfiCdtModulo.ObterDadosCdt(filtro.Empresa, filtro.Revenda, filtro.Mecanico, filtro.DataInicio, null, sequenciaCdt, transaction);
                if (DadosCdt != null)
                {
                    DadosCdt.TipoServico = filtro.TipoServico;
                    DadosCdt.ExecutadoSecao = filtro.ExecutadoSecao;
                    DadosCdt.Sequencia = sequenciaCdt;
                    OfiCdtModulo.AtualizaTipoSecaoCdt(DadosCdt, transaction);
                }
            }
        }



        /// <summary>
        /// Moves an entry on a service order to the order, line, service and hours given in filtro.
        /// It then updates the new line. When the entry used to point to another line, it carries
        /// the CDT rows and the situation over and deletes the old line's records.
        /// </summary>
        public void AlterarServicoCdtComOs(GravaCdtModel filtro, int sequenciaCdt, int nroLancamentoCdt, IDbTransaction transaction)
        {
            OfiCdtModulo OfiCdtModulo = new OfiCdtModulo(DbContext);
            OfiServicoOSModulo OfiServicoOSModulo = new OfiServicoOSModulo(DbContext);
            OfiServicoSolicitadoModulo OfiServicoSolicitadoModulo = new OfiServicoSolicitadoModulo(DbContext);
            OfiMecanicoServicoOsModulo OfiMecanicoServicoOsModulo = new OfiMecanicoServicoOsModulo(DbContext);
            OfiParametroCDTModel parametrosCDT = new OfiParametroCDTModulo().GetParametroCDT(filtro.Empresa, filtro.Revenda);

            if (filtro.NroOs > 0)
            {
                int nroOsAnterior = 0, nroLancamentoAnterior = 0, nroSolicitacao = 0, nroLancamentoSolicitacao = 0;
                long contato = 0;
                // The previous order and line are captured before AtualizaDadosCdt, because that
                // update repoints the entry. If no linked line is found, the previous values
                // stay 0.
                if (filtro.GravarServico)
                {
                    OfiServicoOSModel obterOfiServicoOsCdt = OfiServicoOSModulo.ObterOfiServicoOsCdt(filtro.Empresa, filtro.Revenda, filtro.Mecanico, filtro.DataInicio,
                                                                                                           sequenciaCdt, transaction);
                    if (obterOfiServicoOsCdt != null)
                    {
                        nroOsAnterior = obterOfiServicoOsCdt.NroOS;
                        nroLancamentoAnterior = obterOfiServicoOsCdt.NroLancamento;
                        contato = obterOfiServicoOsCdt.Contato;
                        nroSolicitacao = obterOfiServicoOsCdt.NroSolicitacao;
                        nroLancamentoSolicitacao = obterOfiServicoOsCdt.NroLancamentoSOL;
                    }
                }
                // The entry is read back inside the transaction, so it sees rows written earlier
                // in this call, such as a service line just written by GravaServico.
                DadosCdtModel DadosCdt = OfiCdtModulo.ObterDadosCdt(filtro.Empresa, filtro.Revenda, filtro.Mecanico, filtro.DataInicio, null, sequenciaCdt, transaction);
                if (DadosCdt != null)
                {
                    DadosCdt.NroOs = filtro.NroOs;
                    DadosCdt.NroLancamento = nroLancamentoCdt;
                    DadosCdt.SecaoOficina = filtro.SecaoOficina;
                    DadosCdt.Servico = filtro.Servico;
                    DadosCdt.TipoServico = filtro.TipoServico;
                    DadosCdt.ExecutadoSecao = filtro.ExecutadoSecao;
                    DadosCdt.HoraPadrao = (decimal)filtro.HoraPadrao;
                    DadosCdt.HoraCobrada = (decimal)filtro.HoraCobrada;
                    DadosCdt.Sequencia = sequenciaCdt;
                    OfiCdtModulo.AtualizaDadosCdt(DadosCdt, transaction);
                }
                // Billed quantity follows the same parameter rule as in
                // VerificaAlterarServicoSituacaoOs. The entry itself, however, keeps
                // filtro.HoraCobrada as written just above.
                double horaCobrada = parametrosCDT.AtualizarServicoPeloCDT == "S" ? filtro.HoraReal : filtro.HoraCobrada;
                OfiServicoOSModel servicoOs = new OfiServicoOSModel
                {
                    Empresa = filtro.Empresa,
                    Revenda = filtro.Revenda,
                    NroOS = filtro.NroOs,
                    NroLancamento = nroLancamentoCdt,
                    Descricao = filtro.Descricao,
                    OBSMecanico = filtro.ObsMecanico,
                    Quantidade = (decimal)horaCobrada,
                    ValServico = (decimal)filtro.ValorUnitario,
                };
                OfiServicoOSModulo.AtualizaServicoOsGravaCdt(servicoOs, transaction);

                OfiMecanicoServicoOsModel mecanicoServicoOs = new OfiMecanicoServicoOsModel
                {
                    Empresa = filtro.Empresa,
                    Revenda = filtro.Revenda,
                    NroOs = filtro.NroOs,
                    NroLancamento = nroLancamentoCdt,
                    Mecanico = filtro.Mecanico,
                    ExecutadoSecao = filtro.ExecutadoSecao,
                };
                OfiMecanicoServicoOsModulo.AtualizaSecaoMecanicoServicoOs(mecanicoServicoOs, transaction);

                // Both previous values stay 0 unless GravarServico was set and a linked line was
                // found, so the move below runs only in that case.
                if (nroOsAnterior > 0 && nroLancamentoAnterior > 0)
                {
                    if (OfiCdtModulo.ObterDadosCdtOs(filtro.Empresa, filtro.Revenda, nroOsAnterior, nroLancamentoAnterior, transaction) != null)
                    {
                        AtualizaDadosCdtOs atualizaDadosCdtOs = new AtualizaDadosCdtOs
                        {
                            Empresa = filtro.Empresa,
                            Revenda = filtro.Revenda,
                            NroOs = filtro.NroOs,
                            NroLancamento = nroLancamentoCdt,
                            Servico = filtro.Servico,

                            NroOsAnterior = nroOsAnterior,
                            NroLancamentoAnterior = nroLancamentoAnterior
                        };
                        OfiCdtModulo.AtualizaDadosCdtOs(atualizaDadosCdtOs, transaction);

                        OfiServicoOsBaseModel ServicoOsAnterior = new OfiServicoOsBaseModel
                        {
                            Empresa = filtro.Empresa,
                            Revenda = filtro.Revenda,
                            NroOs = nroOsAnterior,
                            NroLancamento = nroLancamentoAnterior,
                        };

                        // The old line's situation is read before ExcluiServicoOs removes that
                        // line, then written onto the new order and line.
                        OfiServicoOsSituacaoModel DadosOfiServicoOs = OfiServicoOSModulo.ObterDadosOfiServicoOs(ServicoOsAnterior, transaction);

                        DadosOfiServicoOs.NroOs = filtro.NroOs;
                        DadosOfiServicoOs.NroLancamento = nroLancamentoCdt;
                        OfiServicoOSModulo.AtualizaSituacaoServicoOs(DadosOfiServicoOs, transaction);

                        // The old line's dependent rows are deleted in order: the mechanic link,
                        // then the service line, then the requested service captured before the
                        // update.
                        OfiMecanicoServicoOsModulo.ExcluirMecanicoServicoOs(filtro.Empresa, filtro.Revenda, nroOsAnterior, nroLancamentoAnterior, filtro.Mecanico, transaction);

                        OfiServicoOSModulo.ExcluiServicoOs(ServicoOsAnterior, transaction);

                        OfiServicoSolicitadoModel servicoSolicitado = new OfiServicoSolicitadoModel
                        {
                            Empresa = filtro.Empresa,
                            Revenda = filtro.Revenda,
                            Contato = contato,
                            NroSolicitacao = nroSolicitacao,
                            NroLancamento = nroLancamentoSolicitacao
                        };
                        OfiServicoSolicitadoModulo.DeletaOfiServicoSolicitado(servicoSolicitado, transaction);
                    }
                }

            }
        }



        /// <summary>
        /// Sets the service line's start date, mechanic and mechanic notes from filtro, but only
        /// when both the order and the launch number are above zero.
        /// </summary>
        public void AlterarServicoCdtComOsLancamento(GravaCdtModel filtro, int nroLancamentoCdt, IDbTransaction transaction)
        {
            if (filtro.NroOs > 0 && nroLancamentoCdt > 0)
            {
                OfiServicoOSModulo OfiServicoOSModulo = new OfiServicoOSModulo(DbContext);

                OfiServicoOsDataSituacaoModel dadosCdt = new OfiServicoOsDataSituacaoModel
                {
                    Empresa = filtro.Empresa,
                    Revenda = filtro.Revenda,
                    NroOs = filtro.NroOs,
                    NroLancamento = nroLancamentoCdt,
                    Mecanico = filtro.Mecanico,
                    ObsMecanico = filtro.ObsMecanico,
                    DataInicioServico = filtro.DataInicio,
                };
                OfiServicoOSModulo.AtualizaDataServicoOs(dadosCdt, transaction);
            }
        }



        /// <summary>
        /// Fills the time between dataUltimoCdt and filtro.DataInicio with closed entries. Idle
        /// stretches get the parameter's TipoServico and TipoHora 'N', and breaks get "LANCHE"
        /// entries. The blocks run in order, and each one moves dataUltimoCdt to the end of the
        /// break it wrote, so the later blocks and the final gap start from there.
        /// </summary>
        public void GravarTempoParadoInicioCdt(GravaCdtModel filtro, DateTime? dataUltimoCdt, bool gravaTempoParado, IDbTransaction transaction)
        {
            if (gravaTempoParado)
            {
                OfiCdtModulo OfiCdtModulo = new OfiCdtModulo(DbContext);
                OfiHorarioMecanicoModulo OfiHorarioMecanicoModulo = new OfiHorarioMecanicoModulo(DbContext);
                OfiParametroCDTModel parametroCdt = new OfiParametroCDTModulo().GetParametroCDT(filtro.Empresa, filtro.Revenda);
                HorariosMecanicoModel Horarios = new OfiHorarioMecanicoModulo().HorariosMecanico(filtro.Empresa, filtro.Revenda, filtro.DataInicio, filtro.Mecanico);


                // InicioTurno1 holds the time of day from FinalTurno1. The blocks below use it as
                // the moment shift 1 ends and the break before shift 2 begins.
                DateTime InicioTurno1 = filtro.DataInicio.Date + Horarios.FinalTurno1.TimeOfDay;
                DateTime InicioTurno2 = filtro.DataInicio.Date + Horarios.InicioTurno2.TimeOfDay;
                DateTime InicioIntervalo1 = filtro.DataInicio.Date + Horarios.InicioIntervalo1.TimeOfDay;
                DateTime FimIntervalo1 = filtro.DataInicio.Date + Horarios.FinalIntervalo1.TimeOfDay;
                // InicioIntervalo2 is taken from the second interval's own start, and the third
                // gap block compares against it.
                DateTime InicioIntervalo2 = filtro.DataInicio.Date + Horarios.InicioIntervalo2.TimeOfDay;
                DateTime FimIntervalo2 = filtro.DataInicio.Date + Horarios.FinalIntervalo2.TimeOfDay;


                // For example: previous end 08:00, interval 1 from 09:00 to 09:15, new start
                // 10:00, and a shift 1 ending at 12:00. This block writes idle 08:00 to 09:00 and
                // "LANCHE" 09:00 to 09:15. The shift blocks and the interval 2 block then don't
                // match, and the final block writes idle 09:15 to 10:00.
                if (dataUltimoCdt != null && dataUltimoCdt < InicioIntervalo1 && filtro.DataInicio > InicioIntervalo1)
                {
                    // Término do último CDT
                    InclusaoCdtModel InsereCdt = new InclusaoCdtModel
                    {
                        Empresa = filtro.Empresa,
                        Revenda = filtro.Revenda,
                        Mecanico = filtro.Mecanico,
                        DataInicio = (DateTime)dataUltimoCdt,
                        Sequencia = 1,
                        SecaoOficina = filtro.SecaoOficina,
                        TipoServico = parametroCdt.TipoServico,
                        HoraReal = (decimal)OfiHorarioMecanicoModulo.CalculaHoraReal(filtro.Empresa, filtro.Revenda, filtro.Mecanico, (DateTime)dataUltimoCdt, InicioIntervalo1, transaction),
                        DataEncerramento = InicioIntervalo1,
                        TipoHora = 'N',
                        Situacao = 'F',
                    };
                    OfiCdtModulo.InsereCdt(InsereCdt, transaction);
                    // CDT do intervalo almoço
                    InsereCdt.DataInicio = InicioIntervalo1;
                    InsereCdt.TipoServico = "LANCHE";
                    InsereCdt.HoraReal = (decimal)OfiHorarioMecanicoModulo.CalculaHoraReal(filtro.Empresa, filtro.Revenda, filtro.Mecanico, InicioIntervalo1, FimIntervalo1, transaction);
                    InsereCdt.DataEncerramento = FimIntervalo1;
                    InsereCdt.TipoHora = filtro.TipoHora.ToChar();
                    OfiCdtModulo.InsereCdt(InsereCdt, transaction);
                    dataUltimoCdt = FimIntervalo1;
                }

                // Covers a gap that runs past the end of shift 1 into shift 2. For example,
                // previous end 11:00, shift 1 ending at 12:00, shift 2 starting at 13:00 and new
                // start 14:00 give idle 11:00 to 12:00 and "LANCHE" 12:00 to 13:00. A schedule
                // without a second shift (InicioTurno2 equal to DateTime.MinValue) skips this
                // block.
                if (dataUltimoCdt != null && dataUltimoCdt < InicioTurno1 && filtro.DataInicio > InicioTurno2 && Horarios.InicioTurno2 != DateTime.MinValue)
                {
                    // Término do último CDT
                    InclusaoCdtModel InsereCdt = new InclusaoCdtModel
                    {
                        Empresa = filtro.Empresa,
                        Revenda = filtro.Revenda,
                        Mecanico = filtro.Mecanico,
                        DataInicio = (DateTime)dataUltimoCdt,
                        Sequencia = 1,
                        SecaoOficina = filtro.SecaoOficina,
                        TipoServico = parametroCdt.TipoServico,
                        HoraReal = (decimal)OfiHorarioMecanicoModulo.CalculaHoraReal(filtro.Empresa, filtro.Revenda, filtro.Mecanico, (DateTime)dataUltimoCdt, InicioTurno1, transaction),
                        DataEncerramento = InicioTurno1,
                        TipoHora = 'N',
                        Situacao = 'F',
                    };
                    OfiCdtModulo.InsereCdt(InsereCdt, transaction);
                    // CDT do intervalo almoço
                    InsereCdt.DataInicio = InicioTurno1;
                    InsereCdt.TipoServico = "LANCHE";
                    InsereCdt.HoraReal = (decimal)OfiHorarioMecanicoModulo.CalculaHoraReal(filtro.Empresa, filtro.Revenda, filtro.Mecanico, InicioTurno1, InicioTurno2, transaction);
                    InsereCdt.DataEncerramento = InicioTurno2;
                    InsereCdt.TipoHora = filtro.TipoHora.ToChar();
                    OfiCdtModulo.InsereCdt(InsereCdt, transaction);
                    dataUltimoCdt = InicioTurno2;
                }

                // Verifica se finalizou o turno 1 e iniciou o turno 2
                if (dataUltimoCdt != null && dataUltimoCdt == InicioTurno1 && filtro.DataInicio >= InicioTurno2 && Horarios.InicioTurno2 != DateTime.MinValue)
                {
                    InclusaoCdtModel InsereCdt = new InclusaoCdtModel
                    {
                        Empresa = filtro.Empresa,
                        Revenda = filtro.Revenda,
                        Mecanico = filtro.Mecanico,
                        DataInicio = (DateTime)InicioTurno1,
                        Sequencia = 1,
                        SecaoOficina = filtro.SecaoOficina,
                        TipoServico = "LANCHE",
                        HoraReal = (decimal)OfiHorarioMecanicoModulo.CalculaHoraReal(filtro.Empresa, filtro.Revenda, filtro.Mecanico, InicioTurno1, InicioTurno2, transaction),
                        DataEncerramento = InicioTurno2,
                        TipoHora = filtro.TipoHora.ToChar(),
                        Situacao = 'F',
                    };
                    OfiCdtModulo.InsereCdt(InsereCdt, transaction);
                    dataUltimoCdt = InicioTurno2;
                }

                // Same pattern as interval 1, for the second interval, writing idle time up to the
                // interval's start and then the interval itself as "LANCHE".
                if (dataUltimoCdt != null && dataUltimoCdt < InicioIntervalo2 && filtro.DataInicio > InicioIntervalo2)
                {
                    // Término do último CDT
                    InclusaoCdtModel InsereCdt = new InclusaoCdtModel
                    {
                        Empresa = filtro.Empresa,
                        Revenda = filtro.Revenda,
                        Mecanico = filtro.Mecanico,
                        DataInicio = (DateTime)dataUltimoCdt,
                        Sequencia = 1,
                        SecaoOficina = filtro.SecaoOficina,
                        TipoServico = parametroCdt.TipoServico,
                        HoraReal = (decimal)OfiHorarioMecanicoModulo.CalculaHoraReal(filtro.Empresa, filtro.Revenda, filtro.Mecanico, (DateTime)dataUltimoCdt, InicioIntervalo2, transaction),
                        DataEncerramento = InicioIntervalo2,
                        TipoHora = 'N',
                        Situacao = 'F',
                    };
                    OfiCdtModulo.InsereCdt(InsereCdt, transaction);
                    // CDT do intervalo almoço
                    InsereCdt.DataInicio = InicioIntervalo2;
                    InsereCdt.TipoServico = "LANCHE";
                    InsereCdt.HoraReal = (decimal)OfiHorarioMecanicoModulo.CalculaHoraReal(filtro.Empresa, filtro.Revenda, filtro.Mecanico, InicioIntervalo2, FimIntervalo2, transaction);
                    InsereCdt.DataEncerramento = FimIntervalo2;
                    InsereCdt.TipoHora = filtro.TipoHora.ToChar();
                    OfiCdtModulo.InsereCdt(InsereCdt, transaction);
                    dataUltimoCdt = FimIntervalo2;
                }

                // Any gap left after the break blocks becomes one idle entry ending at the new
                // start. A null dataUltimoCdt makes this comparison false, so nothing is written,
                // and a gap of zero is skipped too.
                if (filtro.DataInicio > dataUltimoCdt)
                {
                    // Foi em algum horário de trabalho depois de um cdt, mas que não toca em nenhum intervalo do dia, insere um cdt entre o último cdt e o início da os.
                    InclusaoCdtModel InsereCdt = new InclusaoCdtModel
                    {
                        Empresa = filtro.Empresa,
                        Revenda = filtro.Revenda,
                        Mecanico = filtro.Mecanico,
                        DataInicio = (DateTime)dataUltimoCdt,
                        Sequencia = 1,
                        SecaoOficina = filtro.SecaoOficina,
                        TipoServico = parametroCdt.TipoServico,
                        HoraReal = (decimal)OfiHorarioMecanicoModulo.CalculaHoraReal(filtro.Empresa, filtro.Revenda, filtro.Mecanico, (DateTime)dataUltimoCdt, filtro.DataInicio, transaction),
                        DataEncerramento = filtro.DataInicio,
                        TipoHora = 'N',
                        Situacao = 'F',
                    };
                    OfiCdtModulo.InsereCdt(InsereCdt, transaction);
                }
            }
        }



    }
}
