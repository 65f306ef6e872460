/*
 * Closes one day of mechanics' time-tracking records (the CDT day) for a company and branch. It
 * first checks the requested date against the stored CDT parameters and may run an external
 * integration step. Then, inside one transaction, it goes through each productive mechanic and
 * fills the gaps in their day with idle, break or absence records, or splits and closes a service
 * that is still running. After that it reconciles the day's summed hours against the expected
 * shift length and writes a final gap sweep. Every helper module shares this instance's DbContext
 * and receives the same transaction, so any failure rolls the whole day back.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Oficina.EncerramentoCdt;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Compartilhado;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Parcerias.Modulo;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Extensions;
using System.Data;

namespace MelveLin.Application.Oficina.Modulo
{
    /// <summary>
    /// All work runs through RealizarEncerramentoAutomaticoCdt; the private methods are steps it
    /// calls, and ObterConfiguracao is a separate public lookup that touches none of the CDT state.
    /// </summary>
    public class EncerramentoCdtModulo : BaseModulo
    {
        /// <summary>
        /// The three modules are built once in the constructor over the base DbContext, so their
        /// reads and writes can join the transaction that the closing routine passes to them
        /// explicitly.
        /// </summary>
        private readonly OfiCdtModulo _ofiCdtModulo;
        private readonly OfiServicoOSModulo _ofiServicoOSModulo;
        private readonly OfiParametroCDTModulo _ofiParametroCDTModulo;

        /// <summary>
        /// The helper modules use the DbContext property set by the base constructor, not the raw
        /// parameter. Passing an existing context therefore makes every helper work on that same
        /// context.
        /// </summary>
        public EncerramentoCdtModulo(IMelveLinDbContext dbContext = null) : base(dbContext)
        {
            _ofiCdtModulo = new OfiCdtModulo(DbContext);
            _ofiServicoOSModulo = new OfiServicoOSModulo(DbContext);
            _ofiParametroCDTModulo = new OfiParametroCDTModulo(DbContext);
        }

        /// <summary>
        /// edtDataCDT must have a value, or the cast below throws before anything is read. The
        /// routine returns quietly when the stored parameters already show this date as closed. It
        /// throws with code 412 when validation fails, and with code 208 when the integration fails
        /// and the caller has not chosen to continue. Only after those checks does it open a
        /// transaction.
        /// </summary>
        public void RealizarEncerramentoAutomaticoCdt(EncerramentoCDTModel model)
        {
            // The window runs from 00:01 to 23:59 of the CDT day, whatever time edtDataCDT
            // carries. For a value of day D at 14:30 it is D 00:01 to D 23:59, so a record stamped
            // exactly at midnight falls outside it.
            var dataInicioCdt = (DateTime)model.edtDataCDT!;
            var dataCdtInicio = (dataInicioCdt.Date + new TimeSpan(00, 1, 0));
            var dataCdtFim = (dataInicioCdt.Date + new TimeSpan(23, 59, 0));

            // Both dates lose their time part so that the equality checks against DataUltimoCDT
            // and the comparisons in ValidarParametros work on whole days. A null opening date
            // stays null.
            model.edtDataAbertura = model.edtDataAbertura.HasValue ? model.edtDataAbertura.Value.Date : model.edtDataAbertura;
            model.edtDataCDT = model.edtDataCDT!.Value.Date; //Remover hora

            // The parameter row supplies the last CDT date and its situation, the Saturday closing
            // flag and the service types that CriarRegistroCdt maps letters to.
            var parametroCdt = _ofiParametroCDTModulo.GetParametroCDT(model.empresa, model.revenda);

            // This makes a repeat run harmless: if the stored last CDT is this same date and its
            // situation is "F", nothing is validated, integrated or written.
            if (parametroCdt.DataUltimoCDT == model.edtDataCDT && parametroCdt.SituacaoUltimoCDT == "F")
                return;

            // Validation runs before the integration step and before the transaction, so a
            // rejected date leaves no trace in the database.
            ValidarParametros(model, parametroCdt);
            // tipoDiaUtil is 0 when there is no opening date. BuscaHoraProximoDia reads it later
            // to choose the shift start used on the opening day.
            var tipoDiaUtil = VerificarDiaUtil(model.empresa, model.revenda, model.edtDataAbertura);

            // The integration can throw a confirmation exception. Because this happens before
            // BeginTrasaction, there is no transaction to roll back in that case.
            IntegracaoSimova(model);
            MelveLin.Geral.GerCalendario geral = new MelveLin.Geral.GerCalendario();
            GerCalendarioModel calendario = geral.ObterCalendario(model.empresa, model.revenda, model.edtDataCDT!.Value);
            // When no calendar entry exists the day counts as 'N'. Only 'F' changes the flow, at
            // the check further down that skips mechanics who have no records.
            char tipoDia = calendario == null ? 'N' : calendario.TipoDaData;
            OfiMecanicoModulo ofiMecanicoModulo = new OfiMecanicoModulo();
            // Equipe filters only when the text is non-empty. ConsiderarSabado is true only when
            // the CDT day is a Saturday and FecharCDTSabado holds 'S'; the nullable int cast makes
            // a null flag compare false.
            OfiMecanicoPesquisarModel OfiMecanicoPesquisarModel = new OfiMecanicoPesquisarModel()
            {
                Empresa = model.empresa,
                Revenda = model.revenda,
                Equipe = !string.IsNullOrEmpty(model.edtEquipe) ? model.edtEquipe.ToInt() : null,
                Produtivo = 'S',
                ConsiderarSabado = model.edtDataCDT!.Value.DayOfWeek == DayOfWeek.Saturday && (int?)parametroCdt.FecharCDTSabado == (int)'S',
                Ordem = "MECANICO"
            };
            // The mechanic list is read outside the transaction. Later changes to mechanics inside
            // the transaction do not alter which mechanics this loop visits.
            List<DadosMecanicoModel> dadosMecanicos = ofiMecanicoModulo.PesquisarMecanicos(OfiMecanicoPesquisarModel);
            // From here on every write receives this transaction. The catch rolls it back and
            // rethrows, so the caller still sees the original exception.
            var transaction = DbContext.BeginTrasaction();
            try
            {
                // ValidarParametros has already rejected dates after DataUltimoCDT, so a different
                // date means an earlier day is being closed. In that case the mechanic's
                // last-closed date, the parameter row and the reopening of services are all left
                // untouched.
                bool acertaCdtAnterior = false;
                if (model.edtDataCDT != parametroCdt.DataUltimoCDT)
                {
                    acertaCdtAnterior = true;
                }

                foreach (var dadosMecanico in dadosMecanicos)
                {
                    // Before any time is computed, each listed service of the mechanic gets its
                    // start date reset from its CDT data. AtualizarDataInicioServico skips rows
                    // without a CDT launch number.
                    foreach (var ordemServico in _ofiServicoOSModulo.ListarOrdemServicoCdt(model.empresa, model.revenda, dadosMecanico.Mecanico, transaction))
                    {
                        AtualizarDataInicioServico(model.empresa, model.revenda, dadosMecanico.Mecanico, ordemServico, transaction);
                    }

                    // Every schedule time comes back placed on the CDT day. A time with no value
                    // becomes midnight of that day, which the code treats as "not configured".
                    var horariosMecanico = ListarHorariosMecanico(model, dadosMecanico, transaction);
                    var (horarioTurno1, horarioTurno2, horarioTurno3, horarioTurno4, horarioIntervalo1, horarioIntervalo2, horarioIntervalo3, horarioIntervalo4, horaTermino) = AjustarHorarios(model, horariosMecanico);
                    // This is the start of the mechanic's first record inside the 00:01–23:59
                    // window. Null means the mechanic has no records that day, and the empty list
                    // then leads to the no-records branch.
                    var dataInicioCdtModel = _ofiCdtModulo.ObterDataInicioCdt(model.empresa, model.revenda, dadosMecanico.Mecanico, dataCdtInicio, dataCdtFim, transaction);
                    var dadosEncerramentoCdt = new List<DadosEncerramentoCdtModel>();
                    if (dataInicioCdtModel != null)
                    {
                        DateTime dataInicioCdtAnterior = dataInicioCdtModel.Value;
                        // A record starting exactly at midnight is read from the first shift start
                        // instead. When a second shift exists and the first record begins at or
                        // after its end, the listing range is stretched to 23:59 so late records
                        // are included.
                        if (dataInicioCdtAnterior.TimeOfDay == TimeSpan.Zero)
                        {
                            // horarioTurno1 is never null here because AjustarHora always returns
                            // a value once edtDataCDT has been set.
                            dataInicioCdtAnterior = horarioTurno1!.Value;
                        }
                        else
                        {
                            // A second-shift end at midnight means there is no second shift, so
                            // the extension to 23:59 only applies when that shift is configured.
                            if (horarioTurno4!.Value.TimeOfDay > TimeSpan.Zero && dataInicioCdtAnterior >= horarioTurno4.Value)
                            {
                                horaTermino = dataCdtFim;
                            }
                        }

                        // The range runs from the adjusted first start to horaTermino. For
                        // example, 08:00 to 18:00 lists the records that fall inside the working
                        // day.
                        dadosEncerramentoCdt = ListarDadosCdt(model.empresa, model.revenda, dadosMecanico.Mecanico, dataInicioCdtAnterior, horaTermino, transaction);
                    }

                    if (dadosEncerramentoCdt.IsAny())
                    {
                        // The first returned record decides the path. When its Situacao is "F" it
                        // is already closed and only gaps need filling; any other situation means
                        // a service is still running and must be split at the breaks and closed at
                        // horaTermino.
                        if (dadosEncerramentoCdt[0].Situacao == "F")
                        {
                            // HorarioTrabalho pairs the times by role: Turno1/Turno2 are the start
                            // and end of the first shift, Turno3/Turno4 those of the second, and
                            // Intervalo1 to Intervalo4 are the two break windows.
                            var horarioTrabalho = new HorarioTrabalho()
                            {
                                HoraIniTurno1 = horarioTurno1,
                                HoraFimTurno1 = horarioTurno2,
                                HoraIniIntervalo1 = horarioIntervalo1,
                                HoraFimIntervalo1 = horarioIntervalo2,
                                HoraIniTurno2 = horarioTurno3,
                                HoraFimTurno2 = horarioTurno4,
                                HoraIniIntervalo2 = horarioIntervalo3,
                                HorafimIntervalo2 = horarioIntervalo4,
                            };
                            // dataCdtInicio (00:01 of the day) is passed as the day reference.
                            // AvaliarDataUltimoCdtFechado only compares its date part with the
                            // first record's closing date.
                            LancarTempoParadoSemServicoAndamento(new LancarTempoParadoSemServicoModel()
                            {
                                Empresa = model.empresa,
                                Revenda = model.revenda,
                                AcertaCdtAnterior = acertaCdtAnterior,
                                HorarioTrabalho = horarioTrabalho,
                            }, dadosEncerramentoCdt[0], dadosMecanico, parametroCdt, dataCdtInicio, horaTermino, transaction);
                        }
                        else
                        {
                            var horarioTrabalho = new HorarioTrabalho()
                            {
                                HoraIniTurno1 = horarioTurno1,
                                HoraFimTurno1 = horarioTurno2,
                                HoraIniIntervalo1 = horarioIntervalo1,
                                HoraFimIntervalo1 = horarioIntervalo2,
                                HoraIniTurno2 = horarioTurno3,
                                HoraFimTurno2 = horarioTurno4,
                                HoraIniIntervalo2 = horarioIntervalo3,
                                HorafimIntervalo2 = horarioIntervalo4,
                            };
                            // TipoDiaUtil and DataAbertura travel along because the reopening step
                            // may create records for the opening day.
                            LancarTempoParadoComServicoAndamento(new LancarTempoParadoComServicoModel()
                            {
                                Empresa = model.empresa,
                                Revenda = model.revenda,
                                AcertaCdtAnterior = acertaCdtAnterior,
                                DataAbertura = model.edtDataAbertura,
                                HorarioTrabalho = horarioTrabalho,
                                TipoDiaUtil = tipoDiaUtil,
                                HoraTermino = horaTermino
                            }, dadosMecanico, dadosEncerramentoCdt[0], parametroCdt, transaction);

                        }
                    }
                    else
                    {
                        // A mechanic with no records gets the whole working day filled from the
                        // schedule, unless the calendar marks the day 'F'. On such a day nothing
                        // is written in this branch, but the later steps still run.
                        if (tipoDia != 'F')
                        {

                            var horarioTrabalho = new HorarioTrabalho()
                            {
                                HoraIniTurno1 = horarioTurno1,
                                HoraFimTurno1 = horarioTurno2,
                                HoraIniIntervalo1 = horarioIntervalo1,
                                HoraFimIntervalo1 = horarioIntervalo2,
                                HoraIniTurno2 = horarioTurno3,
                                HoraFimTurno2 = horarioTurno4,
                                HoraIniIntervalo2 = horarioIntervalo3,
                                HorafimIntervalo2 = horarioIntervalo4,
                            };
                            LancarTempoParadoSemExpediente(model, dadosMecanico, parametroCdt, horarioTrabalho, horaTermino, acertaCdtAnterior, transaction);
                        }
                    }

                    // This is the expected working time in hours. Example: shift 08:00–12:00 with
                    // a 10:00–10:15 break gives 3.75, and 13:00–18:00 with a 15:00–15:15 break
                    // gives 4.75, for 8.5 in total. Unset times are all midnight, so they add
                    // zero.
                    double expedienteDia = CalculaHoraExpediente(
                        new Turno()
                        {
                            Inicio = horarioTurno1!.Value,
                            Fim = horarioTurno2!.Value,
                            IntervaloInicio = horarioIntervalo1!.Value,
                            IntervaloFim = horarioIntervalo2!.Value,
                        },
                        new Turno()
                        {
                            Inicio = horarioTurno3!.Value,
                            Fim = horarioTurno4!.Value,
                            IntervaloInicio = horarioIntervalo3!.Value,
                            IntervaloFim = horarioIntervalo4!.Value,
                        }
                    );

                    // The expected hours minus the hours already recorded in the 00:01–23:59
                    // window. For example, 8.5 - 8.47 = 0.03 is handed on as the amount to
                    // correct.
                    var diferencaReal = expedienteDia - (double)SomaTemposMecanico(model.empresa, model.revenda, dadosMecanico.Mecanico, model.edtDataCDT!.Value, transaction);
                    CorrigirTempoMecanico(model, dadosMecanico, diferencaReal, transaction);

                    var horarioTrabalho2 = new HorarioTrabalho()
                    {
                        HoraIniTurno1 = horarioTurno1,
                        HoraFimTurno1 = horarioTurno2,
                        HoraIniIntervalo1 = horarioIntervalo1,
                        HoraFimIntervalo1 = horarioIntervalo2,
                        HoraIniTurno2 = horarioTurno3,
                        HoraFimTurno2 = horarioTurno4,
                        HoraIniIntervalo2 = horarioIntervalo3,
                        HorafimIntervalo2 = horarioIntervalo4,
                    };
                    // A last sweep from the first shift start to horaTermino that writes a record
                    // for each remaining gap longer than one minute. It runs after every other
                    // insert so that it sees them.
                    GravaTempoParado(model.empresa, model.revenda, horarioTrabalho2, horaTermino, dadosMecanico, parametroCdt, transaction);
                }

                // Only closing the current stored day updates the parameter row. Closing an
                // earlier day leaves it as it was.
                if (!acertaCdtAnterior)
                {
                    AcertarCdtAnterior(model, transaction);
                }

                // Commit happens only after every mechanic and the parameter update have
                // succeeded, so the day is closed all at once or not at all.
                DbContext.CommitTransaction();
            }
            catch (Exception)
            {
                DbContext.RollbackTransaction();
                throw;
            }
            
        }

        /// <summary>
        /// Returns 0 without a date, otherwise the calendar's value. Only the values 1 and 2 get
        /// special handling, in BuscaHoraProximoDia.
        /// </summary>
        private int VerificarDiaUtil(int empresa, int revenda, DateTime? data)
        {
            if (!data.HasValue)
                return 0;

            var calendario = new MelveLin.Geral.GerCalendario();
            return calendario.VerificaDiaUtil(empresa, revenda, data.Value);
        }

        /// <summary>
        /// Both checks use nullable comparisons, so a null DataUltimoCDT never triggers the second
        /// one. Example: CDT day D with opening day D throws, because the opening must be strictly
        /// later; with opening day D+1 it passes.
        /// </summary>
        private void ValidarParametros(EncerramentoCDTModel model, OfiParametroCDTModel parametroCdt)
        {
            if (model.edtDataAbertura != null)
            {
                if (model.edtDataCDT >= model.edtDataAbertura)
                    throw new BeltaroException("Data de abertura deve ser maior que a data do último CDT aberto.", null, 412);
            }

            if (model.edtDataCDT > parametroCdt.DataUltimoCDT)
                throw new BeltaroException("Data Ultimo CDT Informado, Maior que Data em Parametros", null, 412);
        }

        /// <summary>
        /// With an opening date, the parameter's last CDT moves to that date with situation "A".
        /// Without one, the current last CDT is only marked "F". Which of the two happens decides
        /// whether the early-return check at the top will skip a later run for this date. The
        /// underlying exception is replaced by a fixed code-412 message.
        /// </summary>
        private void AcertarCdtAnterior(EncerramentoCDTModel model, IDbTransaction transaction)
        {
            if (model.edtDataAbertura.HasValue)
            {
                try
                {
                    _ofiParametroCDTModulo.AtualizarDataUltimoCdt(model.empresa, model.revenda, model.edtDataAbertura.Value, "A", transaction);
                }
                catch (Exception ex)
                {
                    throw new BeltaroException("Erro ao gravar parametro do CDT", null, 412);
                }
            }
            else
            {
                try
                {
                    _ofiParametroCDTModulo.AtualizarSituacaoUltimoCdt(model.empresa, model.revenda, "F", transaction);
                }
                catch (Exception ex)
                {
                    throw new BeltaroException("Erro ao gravar parametro do CDT", null, 412);
                }
            }
        }

        /// <summary>
        /// The returned tuple lists the four shift times first, then the four break times, then
        /// horaTermino; the caller deconstructs it in that same order. Without a schedule every
        /// time becomes midnight of the CDT day.
        /// </summary>
        private (DateTime? horaIniTurno1, DateTime? horaFimTurno1, DateTime? horaIniTurno2, DateTime? horaFimTurno2, DateTime? horaIniIntervalo1, DateTime? horaFimIntervalo1, DateTime? horaIniIntervalo2, DateTime? horaFimIntervalo2, DateTime horaTermino) AjustarHorarios(EncerramentoCDTModel model, HorarioMecanico horariosMecanico)
        {
            DateTime? horarioTurno1 = null, horarioTurno2 = null, horarioTurno3 = null, horarioTurno4 = null;
            DateTime? horarioIntervalo1 = null, horarioIntervalo2 = null, horarioIntervalo3 = null, horarioIntervalo4 = null;

            if (horariosMecanico != null)
            {
                horarioTurno1 = horariosMecanico.InicioTurno1;
                horarioTurno2 = horariosMecanico.FinalTurno1;
                horarioTurno3 = horariosMecanico.InicioTurno2;
                horarioTurno4 = horariosMecanico.FinalTurno2;
                horarioIntervalo1 = horariosMecanico.InicioIntervalo1;
                horarioIntervalo2 = horariosMecanico.FinalIntervalo1;
                horarioIntervalo3 = horariosMecanico.InicioIntervalo2;
                horarioIntervalo4 = horariosMecanico.FinalIntervalo2;
            }

            horarioTurno1 = AjustarHora(model.edtDataCDT, horarioTurno1);
            horarioTurno2 = AjustarHora(model.edtDataCDT, horarioTurno2);
            horarioTurno3 = AjustarHora(model.edtDataCDT, horarioTurno3);
            horarioTurno4 = AjustarHora(model.edtDataCDT, horarioTurno4);
            horarioIntervalo1 = AjustarHora(model.edtDataCDT, horarioIntervalo1);
            horarioIntervalo2 = AjustarHora(model.edtDataCDT, horarioIntervalo2);
            horarioIntervalo3 = AjustarHora(model.edtDataCDT, horarioIntervalo3);
            horarioIntervalo4 = AjustarHora(model.edtDataCDT, horarioIntervalo4);

            DateTime horaTermino;
            // radTipoFechamento 0 ends the day at the end of the first shift. Any other value ends
            // it at the end of the second shift, or at the end of the first when the second ends
            // at midnight. Example: a second shift ending 18:00 gives D 18:00; with none
            // configured you get D 12:00.
            if (model.radTipoFechamento == 0)
            {
                // The .Value calls cannot throw, since AjustarHora always returns a value when
                // edtDataCDT has one.
                horaTermino = horarioTurno2.Value;
            }
            else
            {
                if (horarioTurno4.Value.TimeOfDay == TimeSpan.Zero)
                {
                    horaTermino = horarioTurno2.Value;
                }
                else
                {
                    horaTermino = horarioTurno4.Value;
                }
            }

            return (horarioTurno1, horarioTurno2, horarioTurno3, horarioTurno4, horarioIntervalo1, horarioIntervalo2, horarioIntervalo3, horarioIntervalo4, horaTermino);
        }

        /// <summary>
        /// Only the time of day of hora is kept and placed on the given date. For example, any
        /// stored value at 07:30 becomes D 07:30. A null hora yields the date itself at midnight,
        /// which the callers treat as "not configured".
        /// </summary>
        private DateTime? AjustarHora(DateTime? data, DateTime? hora)
        {
            if (hora != null)
                return (data!.Value + hora.Value.TimeOfDay);

            return (data!.Value);
        }

        /// <summary>
        /// The Saturday schedule is used only when the mechanic has one and the CDT day is a
        /// Saturday. Otherwise the regular schedule applies.
        /// </summary>
        private HorarioMecanico ListarHorariosMecanico(EncerramentoCDTModel model, DadosMecanicoModel dadosMecanico, IDbTransaction transaction = null)
        {
            OfiHorarioMecanicoModulo ofiHorarioMecanicoModulo = new OfiHorarioMecanicoModulo(DbContext);

            if (dadosMecanico.HorarioOficinaSab != null)
            {
                if (model.edtDataCDT!.Value.DayOfWeek == DayOfWeek.Saturday)
                {
                    return ofiHorarioMecanicoModulo.RetornaHorariosMecanico(model.empresa, model.revenda, dadosMecanico.HorarioOficinaSab.Value, transaction);
                }
            }
            return ofiHorarioMecanicoModulo.RetornaHorariosMecanico(model.empresa, model.revenda, dadosMecanico.HorarioOficina, transaction);
        }

        /// <summary>
        /// A thin pass-through so that the listing range and the transaction stay in one place for
        /// the closing routine.
        /// </summary>
        private List<DadosEncerramentoCdtModel> ListarDadosCdt(int empresa, int revenda, int mecanico, DateTime horaInicio, DateTime horaTermino, IDbTransaction transaction = null)
        {
            return _ofiCdtModulo.ListarDadosCdtEncerramento(empresa, revenda, mecanico, horaInicio, horaTermino, transaction);
        }

        /// <summary>
        /// Returns null both when the mechanic is not found and when it has no Saturday schedule.
        /// BuscaHoraProximoDia treats both the same.
        /// </summary>
        private int? ObterHorarioOficinaSabado(int empresa, int revenda, int mecanico, IDbTransaction transaction = null)
        {
            var ofiMecanico = new OfiMecanicoModulo(DbContext);
            var dadosMecanico = ofiMecanico.ObterOfiMecanico(empresa, revenda, mecanico, transaction);
            if(dadosMecanico != null)
                return dadosMecanico.HorarioOficinaSabado;

            return null;
        }

        /// <summary>
        /// Returns the first shift start of the given schedule, or null when the schedule is not
        /// found.
        /// </summary>
        private DateTime? ObterInicioTurno1Mecanico(int empresa, int revenda, int horarioOficina, IDbTransaction transaction = null)
        {
            var ofiHorarioMecanicoModulo = new OfiHorarioMecanicoModulo(DbContext);

            var horarios = ofiHorarioMecanicoModulo.RetornaHorariosMecanico(empresa, revenda, horarioOficina, transaction);

            if (horarios != null)
                return horarios.InicioTurno1;

            return null;
        }

        /// <summary>
        /// Pairs each service line of the work order in situation 'E' with the CDT record of the
        /// same mechanic and service that started at the same moment, bringing along that record's
        /// HoraPadrao. DISTINCT removes duplicate rows when several matches are identical. The
        /// ordering by NroLancamento sets the order of the new sequence numbers in
        /// IncluirCdtPorServico.
        /// </summary>
        private IEnumerable<ServicoCdtModel> ObterServicosCdt(int empresa, int revenda, int mecanico, int nroOs, IDbTransaction transaction = null)
        {
            var cmdText = @"SELECT DISTINCT OSO.EMPRESA Empresa, 
                                  OSO.REVENDA Revenda, 
                                  OSO.NRO_OS NroOs, 
                                  OSO.NRO_LANCAMENTO NroLancamento,
                                  OSO.SERVICO Servico, 
                                  OSO.TIPO_SERVICO TipoServico, 
                                  CDT.HORA_PADRAO HoraPadrao
                             FROM OFI_SERVICO_OS OSO, OFI_CDT CDT
                            WHERE CDT.EMPRESA = OSO.EMPRESA
                              AND CDT.REVENDA = OSO.REVENDA
                              AND CDT.MECANICO = OSO.MECANICO
                              AND CDT.DTA_INICIO = OSO.DTA_INICIO_SERVICO
                              AND CDT.SERVICO = OSO.SERVICO
                              AND OSO.EMPRESA = :empresa
                              AND OSO.REVENDA = :revenda
                              AND OSO.NRO_OS = :nroOs
                              AND OSO.MECANICO = :mecanico
                              AND OSO.SITUACAO = 'E'
                         ORDER BY OSO.NRO_LANCAMENTO";

            // The anonymous object supplies the named parameters :empresa, :revenda, :mecanico and
            // :nroOs used in the SQL text.
            return DbContext.ObterLista<ServicoCdtModel>(cmdText, new { empresa, revenda, mecanico, nroOs }, transaction);
        }

        /// <summary>
        /// Returns null when the work order is not found. The caller then keeps its default
        /// situation.
        /// </summary>
        private char? ObterOrdemProducao(int empresa, int revenda, int nroOs, IDbTransaction transaction = null)
        {
            var ofiOrdemServico = new OfiOrdemServicoModulo(DbContext);
            var os = ofiOrdemServico.ObterOrdemServicoSimplificado(empresa, revenda, nroOs, transaction);

            return os?.OrdemProducao;
        }

        /// <summary>
        /// The integration is attempted only when it is enabled for the company and branch. On
        /// failure, unless ContinuaProcessoCDT is set, it throws a code-208 exception that carries
        /// a yes/no dialog, so the closing stops before the transaction starts. A later run with
        /// ContinuaProcessoCDT set attempts the integration again but goes on whatever the result.
        /// </summary>
        private void IntegracaoSimova(EncerramentoCDTModel model)
        {
            var sucessoIntegracao = "S";
            var ativaSimova = new SimovaModulo().ValidaSimova(model.empresa, model.revenda);
            if (ativaSimova)
            {
                var simova = new SimovaComunicacaoModulo(model.empresa, model.revenda);
                var retorno = simova.IntegraEncerramentoCDT();
                if (!retorno.Sucesso)
                {
                    sucessoIntegracao = "N";
                }
            }

            if (sucessoIntegracao == "N" && !model.ContinuaProcessoCDT)
            {
                var exception = ConfiguracoesComunsDeDialogo.PerguntaSimNao("Simova - Encerramento do CDT: Ocorreu um erro na integração. Deseja continuar?");
                throw new BeltaroException("Operação necessita de confirmação", "", null, 208, "", exception);
            }
        }

        /// <summary>
        /// Maps a one-letter kind to a service type from the parameters: P idle, F, T, C and A
        /// their own parameter fields. Any other letter, including the "L" used for breaks, becomes
        /// the literal "LANCHE". Hours are minutes over 60 rounded to two places, so 12:00–13:00
        /// gives 1.00 and 10:00–10:20 gives 0.33. The record is inserted closed ('F'), with
        /// sequence 1 and normal hour type 'N'.
        /// </summary>
        private void CriarRegistroCdt(SalvarCdtInputModel model, DadosMecanicoModel dadosMecanico, OfiParametroCDTModel parametroCdt,IDbTransaction transaction = null)
        {
            string tipoServico;
            switch (model.TipoServico)
            {
                case "P":
                    tipoServico = parametroCdt.TipoServico;
                    break;
                case "F":
                    tipoServico = parametroCdt.TipoServicoFerias;
                    break;
                case "T":
                    tipoServico = parametroCdt.TipoServicoTreinamento;
                    break;
                case "C":
                    tipoServico = parametroCdt.TipoServicoCurso;
                    break;
                case "A":
                    tipoServico = parametroCdt.TipoServicoFalta;
                    break;
                default:
                    tipoServico = "LANCHE";
                    break;
            }

            var hora = Math.Round((model.DtaFim - model.DtaInicio).TotalMinutes / 60, 2);

            try
            {
                InclusaoCdtModel cdtModel = new InclusaoCdtModel()
                {
                    Empresa = model.Empresa,
                    Revenda = model.Revenda,
                    Mecanico = dadosMecanico.Mecanico,
                    DataInicio = model.DtaInicio,
                    Sequencia = 1,
                    SecaoOficina = dadosMecanico.SecaoOficina,
                    TipoServico = tipoServico,
                    DataEncerramento = model.DtaFim,
                    Situacao = 'F',
                    TipoHora = 'N',
                    HoraReal = (decimal)hora
                };
                _ofiCdtModulo.InsereCdt(cdtModel, transaction);
            }
            catch (Exception ex)
            {
                // On failure, the message names the period and the mechanic so the user can find
                // the conflicting entry. The original exception is not attached.
                throw new BeltaroException(MontaMensagemErro(model.DtaInicio, model.DtaFim, dadosMecanico.Nome), null, 412);
            }
        }

        /// <summary>
        /// Inserts a record the caller has fully built, HoraReal included, and turns any failure
        /// into the period-and-mechanic message.
        /// </summary>
        private void GravarRegistroCdt(InclusaoCdtModel model, string nomeMecanico, IDbTransaction transaction = null)
        {
            try
            {
                _ofiCdtModulo.InsereCdt(model, transaction);
            }
            catch (Exception ex)
            {
                throw new BeltaroException(MontaMensagemErro(model.DataInicio, model.DataEncerramento, nomeMecanico), null, 412);
            }
        }

        /// <summary>
        /// dtaFim is nullable and formats as empty inside the brackets when it has no value.
        /// </summary>
        private string MontaMensagemErro(DateTime dtaInicio, DateTime? dtaFim, string nome)
        {
            return $"Erro ao gravar tempo [{dtaInicio}] a [{dtaFim}] para o mecânico [{nome}].\n\n" +
                   $"Verifique os lançamentos do mecânico no menu: [Oficina - Controles da Oficina - Manutençõa do CDT].\n\n" +
                   $"Acesse os lançamentos do mecânico e corrija os horários do lançamento informado através do botão [Alterar Lançamento].";
        }

        /// <summary>
        /// The mechanic's open-CDT flag is always set to situacao. The last-closed date changes
        /// only when the current stored day is being closed. The flow paths set 'N', and
        /// IncluirCdtPorServico may then set 'S'.
        /// </summary>
        private void AtualizaDadosCdtMecanico(int empresa, int revenda, DadosMecanicoModel dadosMecanico, DateTime dataUltimoCdt, char situacao, bool acertaCdtAnterior, IDbTransaction transaction = null)
        {
            var ofiMecanicoModulo = new OfiMecanicoModulo(DbContext);
            try
            {
                ofiMecanicoModulo.AtualizaCdtAberto(empresa, revenda, dadosMecanico.Mecanico, situacao, transaction);
                if (!acertaCdtAnterior)
                {
                    ofiMecanicoModulo.AtualizaUltimoCdtFechado(empresa, revenda, dadosMecanico.Mecanico, dataUltimoCdt, transaction);
                }
            }
            catch (Exception ex)
            {
                throw new BeltaroException("Erro ao atualizar dados do mecânico [" + dadosMecanico.Nome +"]", null, 412);
            }
        }

        /// <summary>
        /// Hands the start and end of a span to the CDT module, which writes the closing data for
        /// the mechanic's running record. The split paths call it at the first boundary they reach.
        /// </summary>
        private void AtualizaDadosEncerramento(DateTime dtaInicio, DateTime dtaFim, int empresa, int revenda, int mecanico, string nomeMecanico, IDbTransaction transaction = null)
        {
            try
            {
                _ofiCdtModulo.AtualizaDadosEncerramento(empresa, revenda, mecanico, dtaInicio, dtaFim, transaction);
            }
            catch (Exception ex)
            {
                throw new BeltaroException(MontaMensagemErro(dtaInicio, dtaFim, nomeMecanico), null, 412);
            }
        }

        /// <summary>
        /// For every other service of the same work order and mechanic in situation 'E', it inserts
        /// a parallel closed record over the same period and hours. The launch already recorded is
        /// skipped, and each inserted record uses Sequencia 2.
        /// </summary>
        private void GravaServicoContinuacao(GravarServicoContinuacaoInputModel model, IDbTransaction transaction = null)
        {
            int sequencia = 2;
            foreach (var servico in _ofiServicoOSModulo.ObterListOfiServicoOs(model.Empresa, model.Revenda, model.NroOs!.Value, model.Mecanico, 'E', transaction))
            {
                if (servico.NroLancamento != model.NroLancamento)
                {
                    try
                    {
                        _ofiCdtModulo.InsereCdt(new InclusaoCdtModel()
                        {
                            Empresa = model.Empresa,
                            Revenda = model.Revenda,
                            Mecanico = model.Mecanico,
                            DataInicio = model.DtaInicio,
                            Sequencia = sequencia,
                            NroOs = model.NroOs,
                            NroLancamento = servico.NroLancamento,
                            SecaoOficina = model.SecaoOficina,
                            Servico = servico.Servico,
                            TipoServico = servico.TipoServico,
                            ExecutadoSecao = model.ExecutadoSecao,
                            HoraReal = (decimal)Math.Round((model.DtaFim - model.DtaInicio).TotalMinutes / 60, 2),
                            DataEncerramento = model.DtaFim,
                            TipoHora = model.TipoHora,
                            Situacao = 'F'
                        }, transaction);
                    }
                    catch (Exception ex)
                    {
                        throw new BeltaroException(MontaMensagemErro(model.DtaInicio, model.DtaFim, model.Nome), null, 412);
                    }
                }
            }
        }

        /// <summary>
        /// Each shift is end minus start minus its break, using the full DateTime values. The sum
        /// in minutes is divided by 60 and passed through RoundToCNP with -2. Example: 225 + 285
        /// minutes gives 510, which is 8.5 hours.
        /// </summary>
        private double CalculaHoraExpediente(Turno turno1, Turno turno2)
        {
            var expedienteTurno1 = turno1.Fim - turno1.Inicio - (turno1.IntervaloFim - turno1.IntervaloInicio);
            var expedienteTurno2 = turno2.Fim - turno2.Inicio - (turno2.IntervaloFim - turno2.IntervaloInicio);
            var expedienteTotalMinutos = (expedienteTurno1 + expedienteTurno2).TotalMinutes;

            var expedienteTotalHoras = expedienteTotalMinutos / 60;

            return expedienteTotalHoras.RoundToCNP(-2);
        }

        /// <summary>
        /// Uses the same 00:01–23:59 window as the closing routine, so the sum covers the records
        /// that routine listed and wrote.
        /// </summary>
        private decimal SomaTemposMecanico(int empresa, int revenda, int mecanico, DateTime dataCdt, IDbTransaction transaction)
        {
            var dataCdtInicio = dataCdt.AddMinutes(1);
            var dataCdtFim = dataCdt.AddHours(23).AddMinutes(59);

            return _ofiCdtModulo.SomaTemposMecanico(empresa, revenda, mecanico, dataCdtInicio, dataCdtFim, transaction);
        }

        /// <summary>
        /// Walks the day's records in the order the module returns them, keeping a cursor that
        /// starts at the first shift start. Whenever a record begins more than one minute away from
        /// the cursor, a gap record is written from the cursor to that start. The cursor then moves
        /// to the record's end when it has one. Example: cursor 08:00 and a record starting 08:45
        /// produce an idle record 08:00–08:45 of 0.75 hours.
        /// </summary>
        private void GravaTempoParado(int empresa, int revenda, HorarioTrabalho horarioMecanico, DateTime dataHoraFim, DadosMecanicoModel dadosMecanico, OfiParametroCDTModel parametroCdt, IDbTransaction transaction)
        {
            var dataUltimoCdtFechado = horarioMecanico.HoraIniTurno1.Value;
            var fechaServico = false;

            const double tolerancia = 1;

            var dadosCdts = _ofiCdtModulo.ListarDadosCdtSalvarTempoParado(empresa, revenda, dadosMecanico.Mecanico, horarioMecanico.HoraIniTurno1.Value, dataHoraFim, transaction);

            foreach (var dadosCdt in dadosCdts)
            {
                var dataUltimoCdt = dadosCdt.DataInicio;
                var diferencaCdt = dataUltimoCdtFechado.Subtract(dataUltimoCdt);

                // The one-minute tolerance keeps small timestamp differences from producing tiny
                // gap records.
                if (Math.Abs(diferencaCdt.TotalMinutes) > tolerancia)
                {
                    // When the previous record started and ended within a minute of each other,
                    // the gap starts one minute after its end.
                    if (fechaServico)
                        dataUltimoCdtFechado = dataUltimoCdtFechado.AddMinutes(1);

                    string tipoServico = "P";
                    // A gap counts as a break ("L") when it lies between the end of the first
                    // shift and the start of the second, or inside the first break window if that
                    // window is configured (not midnight). Example: cursor 12:00 and a next start
                    // of 13:00, with the first shift ending 12:00 and the second starting 13:00,
                    // gives "L".
                    var estaEntreJornadaDeTrabalho = dataUltimoCdtFechado >= horarioMecanico.HoraFimTurno1 && dataUltimoCdt <= horarioMecanico.HoraIniTurno2;
                    var estaEntreIntervalo = horarioMecanico.HoraIniIntervalo1?.TimeOfDay != TimeSpan.Zero && horarioMecanico.HoraFimIntervalo1?.TimeOfDay != TimeSpan.Zero && (dataUltimoCdtFechado >= horarioMecanico.HoraIniIntervalo1 && dataUltimoCdt <= horarioMecanico.HoraFimIntervalo1);

                    if (estaEntreJornadaDeTrabalho || estaEntreIntervalo)
                    {
                        tipoServico = "L";
                    }

                    CriarRegistroCdt(new SalvarCdtInputModel()
                    {
                        DtaInicio = dataUltimoCdtFechado,
                        DtaFim = dataUltimoCdt,
                        TipoServico = tipoServico,
                        Empresa = empresa,
                        Revenda = revenda
                    }, dadosMecanico, parametroCdt, transaction);
                }
                // Records without an end leave the cursor where it is, so the next gap is measured
                // from the last closed point.
                if (dadosCdt.DataEncerramento != null)
                {
                    dataUltimoCdtFechado = dadosCdt.DataEncerramento.Value;
                    fechaServico = false;

                    var diferenca = dataUltimoCdtFechado.Subtract(dataUltimoCdt);
                    if (Math.Abs(diferenca.TotalMinutes) <= tolerancia)
                    {
                        fechaServico = true;
                    }
                }
            }
        }

        /// <summary>
        /// Fills only FuncoesUsuario, from the user's functions filtered by the two codes given.
        /// The empresa and revenda parameters are not used.
        /// </summary>
        public PecConfiguracaoRelatorioItensModel ObterConfiguracao(int empresa, int revenda, int usuario)
        {
            PecConfiguracaoRelatorioItensModel model = new PecConfiguracaoRelatorioItensModel();

            model.FuncoesUsuario = UsuariosModulo.ObterListaFuncoes(usuario, new int[] { 678, 49 });

            return model;
        }

        /// <summary>
        /// The mechanic's Status chooses the letter: 1 gives F, 3 gives A, 4 gives C, 5 gives T,
        /// anything else gives P. CriarRegistroCdt then turns that letter into the matching service
        /// type from the parameters. Both times are required; a null throws at .Value.
        /// </summary>
        private void ProcessaTempos(DateTime? ultimoCdtFechado, DateTime? horaOutra, int empresa, int revenda, DadosMecanicoModel dadosMecanico, OfiParametroCDTModel parametroCdt, IDbTransaction transaction)
        {
            string tipoServico;
            switch (dadosMecanico.Status)
            {
                case 1:
                    tipoServico = "F";
                    break;
                case 3:
                    tipoServico = "A";
                    break;
                case 4:
                    tipoServico = "C";
                    break;
                case 5:
                    tipoServico = "T";
                    break;
                default:
                    tipoServico = "P";
                    break;
            }

            CriarRegistroCdt(new SalvarCdtInputModel()
            {
                DtaInicio = ultimoCdtFechado!.Value,
                DtaFim = horaOutra!.Value,
                TipoServico = tipoServico,
                Empresa = empresa,
                Revenda = revenda
            }, dadosMecanico, parametroCdt, transaction);
        }

        /// <summary>
        /// Rows without a CDT launch number are skipped, so only services linked to a CDT record
        /// get their start date moved to DataInicioCdt.
        /// </summary>
        private void AtualizarDataInicioServico(int empresa, int revenda, int mecanico, DadosOrdemServicoCdtModel ordemServico, IDbTransaction transaction)
        {
            if(ordemServico.NroLancamentoCdt.HasValue)
                _ofiServicoOSModulo.AtualizarDataServico(empresa, revenda, ordemServico.NroOs, ordemServico.NroLancamentoCdt.Value, mecanico, ordemServico.DataInicioCdt, transaction);
        }

        /// <summary>
        /// nroLancamento is used only in the error message. The update itself goes by work order,
        /// mechanic and situation.
        /// </summary>
        private void AtualizarServicoOs(int empresa, int revenda, int mecanico, int nroOs, int nroLancamento, char situacaoServico, IDbTransaction transaction)
        {
            try
            {
                _ofiServicoOSModulo.IncrementarNroProdutivo(empresa, revenda, nroOs, mecanico, situacaoServico, transaction);
            }
            catch (Exception ex)
            {
                throw new BeltaroException($"Erro ao gravar servico na O.S. [{nroOs}]. Lançamento [{nroLancamento}]", null, 412);
            }
        }

        /// <summary>
        /// The rounding to two places decides whether to write. For example, 0.004 rounds to 0.00
        /// and nothing happens, while 0.03 goes through. The unrounded difference is what gets
        /// applied, over the 00:01–23:59 window of the day.
        /// </summary>
        private void CorrigirTempoMecanico(EncerramentoCDTModel model, DadosMecanicoModel dadosMecanico, double diferencaReal, IDbTransaction transaction)
        {
            if (Math.Round(diferencaReal, 2).GreaterThan(0, 0.000001f) || Math.Round(diferencaReal, 2).LessThan(0, 0.000001f))
            {
                try
                {
                    _ofiCdtModulo.AtualizarHoraReal(model.empresa, model.revenda, dadosMecanico.Mecanico, diferencaReal, model.edtDataCDT!.Value.AddMinutes(1), model.edtDataCDT!.Value.AddHours(23).AddMinutes(59), transaction);
                }
                catch (Exception e)
                {
                    throw new BeltaroException("Erro ao corrigir tempo para o mecanico [" + dadosMecanico.Nome + "]", null, 412);
                }
            }
        }

        /// <summary>
        /// Builds the whole day from the schedule for a mechanic with no records. The cursor starts
        /// at the first shift start. Each work span before a boundary gets a status-based record
        /// and each break an "L" record. Example with 08–12 (break 10:00–10:15), 13–18 (break
        /// 15:00–15:15) and an end of 18:00: 08:00–10:00, 10:00–10:15 L, 10:15–12:00, 12:00–13:00
        /// L, 13:00–15:00, 15:00–15:15 L, 15:15–18:00.
        /// </summary>
        private void LancarTempoParadoSemExpediente(EncerramentoCDTModel model, DadosMecanicoModel dadosMecanico,OfiParametroCDTModel parametroCdt, HorarioTrabalho horarioTrabalho, DateTime horaTermino, bool acertaCdtAnterior, IDbTransaction transaction)
        {
            var dataUltimoCdtFechado = horarioTrabalho.HoraIniTurno1;

            // An unset first break is midnight and never later than the shift start, so the block
            // is skipped. Unlike the two blocks below, this one does not check horaTermino.
            if (horarioTrabalho.HoraIniIntervalo1 > dataUltimoCdtFechado)
            {
                ProcessaTempos(dataUltimoCdtFechado, horarioTrabalho.HoraIniIntervalo1, model.empresa, model.revenda, dadosMecanico, parametroCdt, transaction);

                CriarRegistroCdt(new SalvarCdtInputModel()
                {
                    DtaInicio = horarioTrabalho.HoraIniIntervalo1.Value,
                    DtaFim = horarioTrabalho.HoraFimIntervalo1.Value,
                    TipoServico = "L",
                    Empresa = model.empresa,
                    Revenda = model.revenda
                }, dadosMecanico, parametroCdt, transaction);

                dataUltimoCdtFechado = horarioTrabalho.HoraFimIntervalo1;
            }

            // The gap between shifts is written only when the day ends after the first shift. With
            // a closing at the end of the first shift, the final ProcessaTempos covers the rest up
            // to 12:00 instead.
            if (horarioTrabalho.HoraFimTurno1 > dataUltimoCdtFechado && horaTermino > horarioTrabalho.HoraFimTurno1)
            {
                ProcessaTempos(dataUltimoCdtFechado, horarioTrabalho.HoraFimTurno1, model.empresa, model.revenda, dadosMecanico, parametroCdt, transaction);
                CriarRegistroCdt(new SalvarCdtInputModel()
                {
                    DtaInicio = horarioTrabalho.HoraFimTurno1.Value,
                    DtaFim = horarioTrabalho.HoraIniTurno2.Value,
                    TipoServico = "L",
                    Empresa = model.empresa,
                    Revenda = model.revenda
                }, dadosMecanico, parametroCdt, transaction);

                dataUltimoCdtFechado = horarioTrabalho.HoraIniTurno2;
            }

            if (horarioTrabalho.HoraIniIntervalo2 > dataUltimoCdtFechado && horaTermino > horarioTrabalho.HoraIniIntervalo2)
            {
                ProcessaTempos(dataUltimoCdtFechado, horarioTrabalho.HoraIniIntervalo2, model.empresa, model.revenda, dadosMecanico, parametroCdt, transaction);
                CriarRegistroCdt(new SalvarCdtInputModel()
                {
                    DtaInicio = horarioTrabalho.HoraIniIntervalo2.Value,
                    DtaFim = horarioTrabalho.HorafimIntervalo2.Value,
                    TipoServico = "L",
                    Empresa = model.empresa,
                    Revenda = model.revenda
                }, dadosMecanico, parametroCdt, transaction);

                dataUltimoCdtFechado = horarioTrabalho.HorafimIntervalo2;
            }

            // The last span always runs from the cursor to horaTermino, whichever blocks ran
            // before it.
            ProcessaTempos(dataUltimoCdtFechado, horaTermino, model.empresa, model.revenda, dadosMecanico, parametroCdt, transaction);

            // The cursor passed as the last-closed date is the start of the final span, not
            // horaTermino.
            AtualizaDadosCdtMecanico(model.empresa, model.revenda, dadosMecanico, dataUltimoCdtFechado.Value, 'N', acertaCdtAnterior, transaction);
        }

        /// <summary>
        /// Picks where gap filling starts after a closed first record. If that record ended on the
        /// same day as dtaInicio, its end is used, moved one minute later when the record starts
        /// and ends at the same moment. Otherwise the first shift start is used. Examples:
        /// 08:00–09:30 gives 09:30; 09:30–09:30 gives 09:31; an unended record gives the shift
        /// start.
        /// </summary>
        private DateTime? AvaliarDataUltimoCdtFechado(DadosEncerramentoCdtModel dadosUltimoCdt, DateTime dtaInicio, LancarTempoParadoSemServicoModel model)
        {
            DateTime? dataUltimoCdtFechado = dadosUltimoCdt.DataEncerramento?.Date;
            if (dataUltimoCdtFechado == dtaInicio.Date)
            {
                dataUltimoCdtFechado = dadosUltimoCdt.DataEncerramento.Value;
                if (dadosUltimoCdt.DataInicio == dadosUltimoCdt.DataEncerramento.Value)
                    return dataUltimoCdtFechado.Value.AddMinutes(1);
                
                return dataUltimoCdtFechado.Value;
            }
            return model.HorarioTrabalho.HoraIniTurno1.Value;
        }

        /// <summary>
        /// Fills the rest of the day after a closed record, the same way the no-records path does,
        /// but every work gap is idle "P" and a gap is skipped when the cursor already sits on the
        /// boundary. Example with the cursor at 09:30 and the schedule 08–12/13–18 with 15-minute
        /// breaks at 10:00 and 15:00: 09:30–10:00 P, 10:00–10:15 L, 10:15–12:00 P, 12:00–13:00 L,
        /// 13:00–15:00 P, 15:00–15:15 L, 15:15–18:00 P.
        /// </summary>
        private void LancarTempoParadoSemServicoAndamento(LancarTempoParadoSemServicoModel model, DadosEncerramentoCdtModel dadosUltimoCdt, DadosMecanicoModel dadosMecanico, OfiParametroCDTModel parametroCdt, DateTime dtaInicio, DateTime horaTermino, IDbTransaction transaction)
        {
            var dataUltimoCdtFechado = AvaliarDataUltimoCdtFechado(dadosUltimoCdt, dtaInicio, model);

            // The >= lets a cursor sitting exactly on the break start still write the break, while
            // the inner check avoids a zero-length idle record.
            if (model.HorarioTrabalho.HoraIniIntervalo1 >= dataUltimoCdtFechado)
            {
                if (model.HorarioTrabalho.HoraIniIntervalo1 != dataUltimoCdtFechado)
                {
                    CriarRegistroCdt(new SalvarCdtInputModel()
                    {
                        DtaInicio = dataUltimoCdtFechado.Value,
                        DtaFim = model.HorarioTrabalho.HoraIniIntervalo1.Value,
                        TipoServico = "P",
                        Empresa = model.Empresa,
                        Revenda = model.Revenda
                    }, dadosMecanico, parametroCdt, transaction);
                }

                CriarRegistroCdt(new SalvarCdtInputModel()
                {
                    DtaInicio = model.HorarioTrabalho.HoraIniIntervalo1.Value,
                    DtaFim = model.HorarioTrabalho.HoraFimIntervalo1.Value,
                    TipoServico = "L",
                    Empresa = model.Empresa,
                    Revenda = model.Revenda
                }, dadosMecanico, parametroCdt, transaction);

                dataUltimoCdtFechado = model.HorarioTrabalho.HoraFimIntervalo1;
            }

            if (model.HorarioTrabalho.HoraFimTurno1 >= dataUltimoCdtFechado)
            {
                if (horaTermino > model.HorarioTrabalho.HoraFimTurno1)
                {
                    if (model.HorarioTrabalho.HoraFimTurno1 != dataUltimoCdtFechado)
                    {
                        CriarRegistroCdt(new SalvarCdtInputModel()
                        {
                            DtaInicio = dataUltimoCdtFechado.Value,
                            DtaFim = model.HorarioTrabalho.HoraFimTurno1.Value,
                            TipoServico = "P",
                            Empresa = model.Empresa,
                            Revenda = model.Revenda
                        }, dadosMecanico, parametroCdt, transaction);
                    }

                    CriarRegistroCdt(new SalvarCdtInputModel()
                    {
                        DtaInicio = model.HorarioTrabalho.HoraFimTurno1.Value,
                        DtaFim = model.HorarioTrabalho.HoraIniTurno2.Value,
                        TipoServico = "L",
                        Empresa = model.Empresa,
                        Revenda = model.Revenda
                    }, dadosMecanico, parametroCdt, transaction);

                    dataUltimoCdtFechado = model.HorarioTrabalho.HoraIniTurno2;
                }
            }

            if (model.HorarioTrabalho.HoraIniIntervalo2 >= dataUltimoCdtFechado)
            {
                if (horaTermino > model.HorarioTrabalho.HoraIniIntervalo2)
                {
                    if (model.HorarioTrabalho.HoraIniIntervalo2 != dataUltimoCdtFechado)
                    {
                        CriarRegistroCdt(new SalvarCdtInputModel()
                        {
                            DtaInicio = dataUltimoCdtFechado.Value,
                            DtaFim = model.HorarioTrabalho.HoraIniIntervalo2.Value,
                            TipoServico = "P",
                            Empresa = model.Empresa,
                            Revenda = model.Revenda
                        }, dadosMecanico, parametroCdt, transaction);
                    }

                    CriarRegistroCdt(new SalvarCdtInputModel()
                    {
                        DtaInicio = model.HorarioTrabalho.HoraIniIntervalo2.Value,
                        DtaFim = model.HorarioTrabalho.HorafimIntervalo2.Value,
                        TipoServico = "L",
                        Empresa = model.Empresa,
                        Revenda = model.Revenda
                    }, dadosMecanico, parametroCdt, transaction);

                    dataUltimoCdtFechado = model.HorarioTrabalho.HorafimIntervalo2;
                }
            }

            // The closing idle span is written only while the cursor is still before the end of
            // one of the shifts. A cursor already at or past both ends adds nothing.
            if (dataUltimoCdtFechado < model.HorarioTrabalho.HoraFimTurno1 || dataUltimoCdtFechado < model.HorarioTrabalho.HoraFimTurno2)
            {
                CriarRegistroCdt(new SalvarCdtInputModel()
                {
                    DtaInicio = dataUltimoCdtFechado.Value,
                    DtaFim = horaTermino,
                    TipoServico = "P",
                    Empresa = model.Empresa,
                    Revenda = model.Revenda
                }, dadosMecanico, parametroCdt, transaction);
            }

            // The cursor value, not horaTermino, becomes the mechanic's last-closed date.
            AtualizaDadosCdtMecanico(model.Empresa, model.Revenda, dadosMecanico, dataUltimoCdtFechado.Value, 'N', model.AcertaCdtAnterior, transaction);
        }

        /// <summary>
        /// Splits a running service at each break. The cursor starts at the service's own start,
        /// and fechaServico stays true until the running record has been closed. The first boundary
        /// reached closes it through AtualizaDadosEncerramento; later work spans become new closed
        /// copies of the service plus continuation records. Example with a service from 09:00 and
        /// the usual schedule: close 09:00–10:00, L 10:00–10:15, insert 10:15–12:00, L 12:00–13:00,
        /// insert 13:00–15:00, L 15:00–15:15, insert 15:15–18:00.
        /// </summary>
        private void IncluirCdtTempoParadoComServicoAndamento(LancarTempoParadoComServicoModel model, DadosMecanicoModel dadosMecanico, DadosEncerramentoCdtModel dadosUltimoCdt, OfiParametroCDTModel parametroCdt, IDbTransaction transaction)
        {
            var fechaServico = true;
            // The three steps run in time order and share the cursor by ref. Each one expects the
            // cursor to have been moved by the step before it.
            DateTime? dataUltimoCdtFechado = new DateTime?(dadosUltimoCdt.DataInicio);
            fechaServico = ProcessarIntervalo1(model, dadosMecanico, parametroCdt, ref dataUltimoCdtFechado, fechaServico, transaction);
            fechaServico = ProcessarTurno1(model, dadosMecanico, dadosUltimoCdt, parametroCdt, ref dataUltimoCdtFechado, fechaServico, transaction);
            fechaServico = ProcessarIntervalo2(model, dadosMecanico, dadosUltimoCdt, parametroCdt, ref dataUltimoCdtFechado, fechaServico, transaction);
            FinalizarServicoOuGravarRegistroCdt(model, dadosMecanico, dadosUltimoCdt, transaction, dataUltimoCdtFechado, fechaServico);
            AtualizaDadosCdtMecanico(model.Empresa, model.Revenda, dadosMecanico, dataUltimoCdtFechado.Value, 'N', model.AcertaCdtAnterior, transaction);
        }

        /// <summary>
        /// Always the first boundary checked, so it closes the running record whenever it runs. It
        /// does not check HoraTermino.
        /// </summary>
        private bool ProcessarIntervalo1(LancarTempoParadoComServicoModel model, DadosMecanicoModel dadosMecanico, OfiParametroCDTModel parametroCdt, ref DateTime? dataUltimoCdtFechado, bool fechaServico, IDbTransaction transaction)
        {
            if (model.HorarioTrabalho.HoraIniIntervalo1 > dataUltimoCdtFechado)
            {
                fechaServico = false;
                AtualizaDadosEncerramento(dataUltimoCdtFechado.Value, model.HorarioTrabalho.HoraIniIntervalo1.Value, model.Empresa, model.Revenda, dadosMecanico.Mecanico, dadosMecanico.Nome, transaction);

                CriarRegistroCdt(new SalvarCdtInputModel()
                {
                    DtaInicio = model.HorarioTrabalho.HoraIniIntervalo1.Value,
                    DtaFim = model.HorarioTrabalho.HoraFimIntervalo1.Value,
                    TipoServico = "L",
                    Empresa = model.Empresa,
                    Revenda = model.Revenda
                }, dadosMecanico, parametroCdt, transaction);

                dataUltimoCdtFechado = model.HorarioTrabalho.HoraFimIntervalo1;
            }
            return fechaServico;
        }

        /// <summary>
        /// Runs only when the day ends after the first shift. The inserted record's HoraReal is the
        /// span rounded to two places; for example, 10:15–12:00 is 105 minutes, which gives 1.75.
        /// </summary>
        private bool ProcessarTurno1(LancarTempoParadoComServicoModel model, DadosMecanicoModel dadosMecanico, DadosEncerramentoCdtModel dadosUltimoCdt, OfiParametroCDTModel parametroCdt, ref DateTime? dataUltimoCdtFechado, bool fechaServico, IDbTransaction transaction)
        {
            if (model.HorarioTrabalho.HoraFimTurno1 > dataUltimoCdtFechado && model.HoraTermino > model.HorarioTrabalho.HoraFimTurno1)
            {
                if (fechaServico)
                {
                    fechaServico = false;
                    AtualizaDadosEncerramento(dataUltimoCdtFechado.Value, model.HorarioTrabalho.HoraFimTurno1.Value, model.Empresa, model.Revenda, dadosMecanico.Mecanico, dadosMecanico.Nome, transaction);
                }
                else
                {
                    GravarRegistroCdt(new InclusaoCdtModel()
                    {
                        Empresa = model.Empresa,
                        Revenda = model.Revenda,
                        Mecanico = dadosMecanico.Mecanico,
                        DataInicio = dataUltimoCdtFechado!.Value,
                        NroOs = dadosUltimoCdt.NroOs,
                        NroLancamento = dadosUltimoCdt.NroLancamento,
                        SecaoOficina = dadosMecanico.SecaoOficina,
                        Servico = dadosUltimoCdt.Servico,
                        TipoServico = dadosUltimoCdt.TipoServico,
                        ExecutadoSecao = dadosUltimoCdt.ExecutadoSecao,
                        HoraReal = (decimal)Math.Round((model.HorarioTrabalho.HoraFimTurno1.Value - dataUltimoCdtFechado.Value).TotalMinutes / 60, 2),
                        DataEncerramento = model.HorarioTrabalho.HoraFimTurno1.Value,
                        TipoHora = dadosUltimoCdt.TipoHora,
                        Situacao = 'F'
                    }, dadosMecanico.Nome, transaction);

                    // Continuation records are written only for work-order services, so that the
                    // order's other running launches get the same span.
                    if (dadosUltimoCdt.NroOs.GetValueOrDefault() > 0)
                    {
                        GravaServicoContinuacao(new GravarServicoContinuacaoInputModel()
                        {
                            DtaInicio = dataUltimoCdtFechado.Value,
                            DtaFim = model.HorarioTrabalho.HoraFimTurno1.Value,
                            Empresa = model.Empresa,
                            Revenda = model.Revenda,
                            NroOs = dadosUltimoCdt.NroOs,
                            Mecanico = dadosMecanico.Mecanico,
                            NroLancamento = dadosUltimoCdt.NroLancamento,
                            SecaoOficina = dadosMecanico.SecaoOficina,
                            ExecutadoSecao = dadosUltimoCdt.ExecutadoSecao,
                            TipoHora = dadosUltimoCdt.TipoHora,
                            Nome = dadosMecanico.Nome,
                        }, transaction);
                    }
                }
                CriarRegistroCdt(new SalvarCdtInputModel()
                {
                    DtaInicio = model.HorarioTrabalho.HoraFimTurno1.Value,
                    DtaFim = model.HorarioTrabalho.HoraIniTurno2.Value,
                    TipoServico = "L",
                    Empresa = model.Empresa,
                    Revenda = model.Revenda,
                }, dadosMecanico, parametroCdt, transaction);

                dataUltimoCdtFechado = model.HorarioTrabalho.HoraIniTurno2;
            }
            return fechaServico;
        }

        /// <summary>
        /// Handles the second break the same way as the first-shift boundary: it either closes the
        /// running record at the break start or inserts the work span before it, and then writes
        /// the "L" break.
        /// </summary>
        private bool ProcessarIntervalo2(LancarTempoParadoComServicoModel model, DadosMecanicoModel dadosMecanico, DadosEncerramentoCdtModel dadosUltimoCdt, OfiParametroCDTModel parametroCdt, ref DateTime? dataUltimoCdtFechado, bool fechaServico, IDbTransaction transaction)
        {
            if (model.HorarioTrabalho.HoraIniIntervalo2 > dataUltimoCdtFechado && model.HoraTermino > model.HorarioTrabalho.HoraIniIntervalo2)
            {
                if (fechaServico)
                {
                    fechaServico = false;
                    AtualizaDadosEncerramento(dataUltimoCdtFechado.Value, model.HorarioTrabalho.HoraIniIntervalo2.Value, model.Empresa, model.Revenda, dadosMecanico.Mecanico, dadosMecanico.Nome, transaction);
                }
                else
                {
                    GravarRegistroCdt(new InclusaoCdtModel()
                    {
                        DataInicio = dataUltimoCdtFechado.Value,
                        DataEncerramento = model.HorarioTrabalho.HoraIniIntervalo2!.Value,
                        Empresa = model.Empresa,
                        Revenda = model.Revenda,
                        Mecanico = dadosMecanico.Mecanico,
                        NroOs = dadosUltimoCdt.NroOs,
                        NroLancamento = dadosUltimoCdt.NroLancamento,
                        SecaoOficina = dadosMecanico.SecaoOficina,
                        Servico = dadosUltimoCdt.Servico,
                        TipoServico = dadosUltimoCdt.TipoServico,
                        ExecutadoSecao = dadosUltimoCdt.ExecutadoSecao,
                        TipoHora = dadosUltimoCdt.TipoHora,
                        Situacao = 'F'
                    }, dadosMecanico.Nome, transaction);

                    if (dadosUltimoCdt.NroOs.GetValueOrDefault() > 0)
                    {
                        GravaServicoContinuacao(new GravarServicoContinuacaoInputModel()
                        {
                            DtaInicio = dataUltimoCdtFechado.Value,
                            DtaFim = model.HorarioTrabalho.HoraIniIntervalo2.Value,
                            Empresa = model.Empresa,
                            Revenda = model.Revenda,
                            NroOs = dadosUltimoCdt.NroOs,
                            Mecanico = dadosMecanico.Mecanico,
                            NroLancamento = dadosUltimoCdt.NroLancamento,
                            SecaoOficina = dadosMecanico.SecaoOficina,
                            ExecutadoSecao = dadosUltimoCdt.ExecutadoSecao,
                            TipoHora = dadosUltimoCdt.TipoHora,
                            Nome = dadosMecanico.Nome,
                        }, transaction);
                    }
                }
                CriarRegistroCdt(new SalvarCdtInputModel()
                {
                    DtaInicio = model.HorarioTrabalho.HoraIniIntervalo2.Value,
                    DtaFim = model.HorarioTrabalho.HorafimIntervalo2.Value,
                    TipoServico = "L",
                    Empresa = model.Empresa,
                    Revenda = model.Revenda
                }, dadosMecanico, parametroCdt, transaction);

                dataUltimoCdtFechado = model.HorarioTrabalho.HorafimIntervalo2;
            }
            return fechaServico;
        }

        /// <summary>
        /// Ends the day at HoraTermino. If no boundary has closed the running record yet, that
        /// record is closed now. Otherwise a final closed copy is inserted from the cursor,
        /// carrying the original record's Sequencia, along with continuation records.
        /// </summary>
        private void FinalizarServicoOuGravarRegistroCdt(LancarTempoParadoComServicoModel model, DadosMecanicoModel dadosMecanico, DadosEncerramentoCdtModel dadosUltimoCdt, IDbTransaction transaction, DateTime? dataUltimoCdtFechado, bool fechaServico)
        {
            if (fechaServico)
            {
                AtualizaDadosEncerramento(dataUltimoCdtFechado.Value, model.HoraTermino, model.Empresa, model.Revenda, dadosMecanico.Mecanico, dadosMecanico.Nome, transaction);
            }
            else
            {
                GravarRegistroCdt(new InclusaoCdtModel()
                {
                    DataInicio = dataUltimoCdtFechado.Value,
                    DataEncerramento = model.HoraTermino,
                    Empresa = model.Empresa,
                    Revenda = model.Revenda,
                    Mecanico = dadosMecanico.Mecanico,
                    NroOs = dadosUltimoCdt.NroOs,
                    NroLancamento = dadosUltimoCdt.NroLancamento,
                    SecaoOficina = dadosMecanico.SecaoOficina,
                    Servico = dadosUltimoCdt.Servico,
                    TipoServico = dadosUltimoCdt.TipoServico,
                    Sequencia = dadosUltimoCdt.Sequencia,
                    ExecutadoSecao = dadosUltimoCdt.ExecutadoSecao,
                    TipoHora = dadosUltimoCdt.TipoHora,
                    Situacao = 'F'
                }, dadosMecanico.Nome, transaction);

                if (dadosUltimoCdt.NroOs.GetValueOrDefault() > 0)
                {
                    GravaServicoContinuacao(new GravarServicoContinuacaoInputModel()
                    {
                        DtaInicio = dataUltimoCdtFechado.Value,
                        DtaFim = model.HoraTermino,
                        Empresa = model.Empresa,
                        Revenda = model.Revenda,
                        NroOs = dadosUltimoCdt.NroOs,
                        Mecanico = dadosMecanico.Mecanico,
                        NroLancamento = dadosUltimoCdt.NroLancamento,
                        SecaoOficina = dadosMecanico.SecaoOficina,
                        ExecutadoSecao = dadosUltimoCdt.ExecutadoSecao,
                        TipoHora = dadosUltimoCdt.TipoHora,
                        Nome = dadosMecanico.Nome,
                    }, transaction);
                }
            }
        }

        /// <summary>
        /// Returns the start time on the opening day for the reopened services. Type 1 takes the
        /// first shift start of the mechanic's Saturday schedule, and returns null when there is
        /// none. Type 2 takes the current second-shift start. Any other type, 0 included, takes the
        /// current first-shift start. Example: an opening day D+1 with a first shift at 08:00 gives
        /// D+1 08:00.
        /// </summary>
        private DateTime? BuscaHoraProximoDia(int tipoDiaUtil, LancarTempoParadoComServicoModel model, DadosMecanicoModel dadosMecanico, IDbTransaction transaction = null)
        {
            if (tipoDiaUtil == 1)
            {
                var horarioSabado = ObterHorarioOficinaSabado(model.Empresa, model.Revenda, dadosMecanico.Mecanico, transaction);
                if (horarioSabado.HasValue)
                {
                    var horaTurno = ObterInicioTurno1Mecanico(model.Empresa, model.Revenda, horarioSabado.Value, transaction);
                    // If the Saturday schedule id exists but its schedule is not found, horaTurno
                    // is null and the .Value throws.
                    return model.DataAbertura + horaTurno!.Value.TimeOfDay;
                }
            }
            else if (tipoDiaUtil == 2)
            {
                return model.DataAbertura + model.HorarioTrabalho.HoraIniTurno2!.Value.TimeOfDay;
            }
            else
            {
                return model.DataAbertura + model.HorarioTrabalho.HoraIniTurno1!.Value.TimeOfDay;
            }
            return null;
        }

        /// <summary>
        /// Runs only when closing the current stored day and when the last record belongs to a work
        /// order with a launch number. With an opening date, the order's running services are
        /// reopened on that day. Without one, the work-order service is updated instead.
        /// </summary>
        private void IncluirCdtPorServico(LancarTempoParadoComServicoModel model, DadosMecanicoModel dadosMecanico, DadosEncerramentoCdtModel dadosUltimoCdt, IDbTransaction transaction)
        {
            if (!model.AcertaCdtAnterior)
            {
                if (dadosUltimoCdt.NroOs.GetValueOrDefault() > 0 && dadosUltimoCdt.NroLancamento.GetValueOrDefault() > 0)
                {
                    if (model.DataAbertura != null)
                    {
                        // Sequence numbers follow the NroLancamento order of the query, starting
                        // at 1 for the first reopened service.
                        var sequencia = 1;
                        var dataOs = BuscaHoraProximoDia(model.TipoDiaUtil, model, dadosMecanico, transaction);
                        if (dataOs.HasValue)
                        {
                            foreach (var servico in ObterServicosCdt(model.Empresa, model.Revenda, dadosMecanico.Mecanico, dadosUltimoCdt.NroOs!.Value, transaction))
                            {
                                // This call repeats with the same arguments for each service. It
                                // sets the mechanic's open flag to 'S' and the last-closed date to
                                // the reopening time.
                                AtualizaDadosCdtMecanico(model.Empresa, model.Revenda, dadosMecanico, dataOs.Value, 'S', model.AcertaCdtAnterior, transaction);
                                // The new record is open ('A'), has no end or HoraReal, and keeps
                                // the HoraPadrao read together with the service.
                                var cdtModel = new InclusaoCdtModel()
                                {
                                    Empresa = model.Empresa,
                                    Revenda = model.Revenda,
                                    Mecanico = dadosUltimoCdt.Mecanico,
                                    DataInicio = dataOs.Value,
                                    Sequencia = sequencia,
                                    NroOs = servico.NroOs,
                                    NroLancamento = servico.NroLancamento,
                                    SecaoOficina = dadosMecanico.SecaoOficina,
                                    Servico = servico.Servico,
                                    TipoServico = servico.TipoServico,
                                    ExecutadoSecao = dadosUltimoCdt.ExecutadoSecao,
                                    HoraPadrao = servico.HoraPadrao,
                                    TipoHora = 'N',
                                    Situacao = 'A',
                                };
                                GravarRegistroCdt(cdtModel, dadosMecanico.Nome, transaction);
                                sequencia++;
                            }
                        }
                    }
                    else
                    {
                        // Without an opening date, the service situation sent is 'P', or 'E' when
                        // the order's production value compares equal to 83 as an integer. A work
                        // order that is not found keeps 'P'.
                        var situacaoServico = 'P';
                        var ordemProducao = ObterOrdemProducao(model.Empresa, model.Revenda, dadosUltimoCdt.NroOs!.Value, transaction);
                        if ((int?)ordemProducao == 83)
                        {
                            situacaoServico = 'E';
                        }

                        AtualizarServicoOs(model.Empresa, model.Revenda, dadosMecanico.Mecanico, dadosUltimoCdt.NroOs!.Value, dadosUltimoCdt.NroLancamento!.Value, situacaoServico, transaction);
                    }
                }
            }
        }

        /// <summary>
        /// The order matters: the first step closes the day and sets the mechanic's flag to 'N',
        /// and the reopening may then set it to 'S'. Reversing the two calls would always leave
        /// 'N'.
        /// </summary>
        private void LancarTempoParadoComServicoAndamento(LancarTempoParadoComServicoModel modelLancar, DadosMecanicoModel dadosMecanico, DadosEncerramentoCdtModel dadosUltimoCdt, OfiParametroCDTModel parametroCdt, IDbTransaction transaction)
        {

            IncluirCdtTempoParadoComServicoAndamento(modelLancar, dadosMecanico, dadosUltimoCdt, parametroCdt, transaction);

            IncluirCdtPorServico(modelLancar, dadosMecanico, dadosUltimoCdt, transaction);
        }
    }
}
