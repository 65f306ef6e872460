/*
 * Builds the workshop's service-desk figures and scheduling answers: gross part and service totals
 * for a contact, recalculated service lines with promotion options, and the free time slots of an
 * advisor for a day. The scheduling methods walk an advisor's working hours step by step. At each
 * moment they ask VerificaAtendimento whether a booking already covers it, and they jump over up
 * to three breaks. Rescheduling and deletion first check the contact's service order, then change
 * the booking and fan out to follow-ups, reminder flags, SMS and brand-specific integrations
 * chosen from the dealer's brand and parameters. In this part, data access goes through the
 * injected modules, except VerificaAtendimento, which runs its own query.
 */
using MelveLin.CRM.Modulo;
using MelveLin.DTO;
using MelveLin.DTO.Interfaces.Oficina;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.BeltaroPromo.Motor;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Results.Oficina;
using MelveLin.DTO.Results.Oficina.Atendimento;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Fabrica.Renault.Modulo;
using MelveLin.Fabrica.VW.Modulos;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Seguranca.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Enums;
using MelveLin.VeiculoCompartilhado.Modulo;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace MelveLin.Application.Oficina.Modulo
{
    public partial class AtendimentoOficinaModulo : BaseModulo, IAtendimentoOficinaModulo
    {
        /// <summary>
        /// Sums the contact's part and service lines into gross totals. Each line's total has its
        /// ordinary and franchise discounts added back. A part with ValTotal 90, ValDescontoTotal
        /// 10 and ValDescontoFranquia 5 adds 105 to TotalPecas, and the discount totals report the
        /// reductions separately. A null list gives 0.0 for each of its sums.
        /// </summary>
        public TotaisAtendimentoResult ObterTotaisAtendimento(int empresa, int revenda, long contato)
        {
            var pecas = ofiAtendimentoModulo.ObterManutencaoAtendimentoPecas(empresa, revenda, contato);
            var servicos = ofiAtendimentoModulo.ObterManutencaoAtendimentoServicos(empresa, revenda, contato);
            var tipoAtendimentoAutoShop = ObterTipoAtendimentoAutoshop(empresa, revenda, contato);
            var nroOs = ofiAtendimentoModulo.BuscaNroOSAtendimento(empresa, revenda, contato);
            // Franchise values are read only when the contact already has a service order number;
            // otherwise the three franchise totals come from this freshly constructed model.
            var franquia = new DadosFranquiaModel();

            if (nroOs > 0)
            {
                franquia = ofiOrdemServicoModulo.ObterDadosFranquia(empresa, revenda, nroOs);
            }

            // When the autoshop type is Consumidor, the service discount total is forced to 0 even
            // if lines carry discounts, while the gross service total still adds those discounts
            // back.
            var result = new TotaisAtendimentoResult
            {
                TotalPecas = pecas != null ? pecas.Sum(x => (x.ValTotal + (double)(x.ValDescontoTotal + x.ValDescontoFranquia))) : 0.0,
                TotalServicos = servicos != null ? servicos.Sum(x => (x.ValTotal + (double)(x.ValDescontoTotal + x.ValDescontoFranquia))) : 0.0,
                TotalImpostosPecas = pecas != null ? pecas.Sum(x => x.ValTotalImpostos) : 0.0,
                TotalImpostosServicos = servicos != null ? servicos.Sum(x => x.ValTotalImpostos) : 0.0,
                TotalDescontoPecas = pecas != null ? pecas.Sum(x => x.ValDescontoTotal) : 0.0,
                TotalDescontoServicos = tipoAtendimentoAutoShop == TipoAtendimentoAutoshopEnum.Consumidor ? 0 : servicos != null ? servicos.Sum(x => x.ValDescontoTotal) : 0.0,
                TotalDescontoFranquiaPecas = (double)franquia.ValFranquiaPecas,
                TotalDescontoFranquiaServicos = (double)franquia.ValFranquiaServicos,
                TotalDescontoFranquia = (double)franquia.ValFranquia
            };

            return result;
        }

        /// <summary>
        /// Applies edited values to the service line carried in the request and returns that same
        /// object, changed in place.
        /// </summary>
        public ManutencaoAtendimentoServicosItem CalculaAlteracaoServico(CalculaAlteracaoServicoRequest request)
        {
            var vlrUnitarioCalculado = ofiAtendimentoModulo.CalculaValoresServico(request.NovosValores);
            // The engine-calculated unit price is used only when a positive total was entered.
            // With ValTotal 0 or less, the typed unit price is taken, and a null one becomes 0.
            // Tempo becomes the line quantity.
            if (request.NovosValores.ValTotal > 0)
            {
                request.Servico.ValUnitario = (double)vlrUnitarioCalculado;
            }
            else
            {
                request.Servico.ValUnitario = (double)request.NovosValores.ValUnitario.GetValueOrDefault();
            }
            request.Servico.Quantidade = (double)request.NovosValores.Tempo;

            // Options are refreshed only when BeltaroPromo is active for the company and the
            // service type is 'E'. Even then the engine is skipped while the current selection
            // still matches the line's quantity and unit price, so an unchanged line keeps its
            // option and discounts.
            if (BeltaroPromo.BeltaroPromoUtils.BeltaroPromoAtivo(request.Servico.Empresa) && request.TipoServicoOS == 'E')
            {
                if (request.Servico.BeltaroPromoOpcao?.OpcaoSelecionada == null ||
                    request.Servico.BeltaroPromoOpcao?.OpcaoSelecionada?.QuantidadeSolicitada != (decimal)request.Servico.Quantidade ||
                    request.Servico.BeltaroPromoOpcao?.OpcaoSelecionada?.ValUnitario != (decimal)request.Servico.ValUnitario)
                {
                    // CodigoOrigem is 28 for a line already tied to a service order number and 27
                    // otherwise; the currently selected option is sent along with the item.
                    request.Servico.BeltaroPromoOpcao = beltaroPromoMotorModulo.ObterOpcoes(new MelveLin.DTO.Requests.BeltaroPromo.Motor.BeltaroPromoBaseRequest
                    {
                        Empresa = request.Servico.Empresa,
                        Revenda = request.Servico.Revenda,
                        Usuario = request.Servico.Usuario,
                        CodigoOrigem = request.Servico.NroOs > 0 ? 28 : 27,
                        Contato = request.Servico.Contato,
                        Devolucao = false,
                        Servico = new BeltaroPromoItemModel
                        {
                            CodigoItem = request.Servico.Servico,
                            Quantidade = request.Servico.Quantidade,
                            ValorUnitario = request.Servico.ValUnitario,
                            RemoverItem = false,
                        },
                        NroSolicitacao = request.Servico.NroSolicitacao,
                        NroOs = request.Servico.NroOs,
                        OpcaoSelecionada = request.Servico.BeltaroPromoOpcao?.OpcaoSelecionada,
                        InitTck = false,
                        NroLancamentoSol = request.Servico.NroLancamento,
                        TipoServicoOS = request.TipoServicoOS.ToString()
                    });

                    // The discount fields are overwritten only when the engine returns a selected
                    // option. Otherwise the item keeps its earlier ValDescontoBeltaroPromo and
                    // PerDescontoBeltaroPromo.
                    if (request.Servico.BeltaroPromoOpcao.OpcaoSelecionada != null)
                    {
                        request.Servico.ValDescontoBeltaroPromo = request.Servico.BeltaroPromoOpcao.OpcaoSelecionada.DescontoTotal;
                        request.Servico.PerDescontoBeltaroPromo = request.Servico.BeltaroPromoOpcao.OpcaoSelecionada.PercentualDesconto;
                    }
                }
            }
            else
            {
                // Outside the promotion case the option is replaced with an empty model, while
                // ValDescontoBeltaroPromo and PerDescontoBeltaroPromo keep whatever values they
                // already had.
                request.Servico.BeltaroPromoOpcao = new BeltaroPromoItemPromocaoModel();
            }

            return request.Servico;
        }

        /// <summary>
        /// Dispatches mechanic rescheduling by opcao. 1 pastes a copied booking using BotaoColar
        /// and the optional module; 2 and 3 shift the mechanic's schedule with "-" and "+". Any
        /// other value returns an empty string without calling anything.
        /// </summary>
        public string ReagendamentoOficinaMecanico(ReagendamentoAgendaMecanico request, int opcao, IAtendimentoOficinaModulo modulo = null)
        {
            string result = "";

            switch (opcao)
            {
                case 1:
                    result = ofiMecanicoModulo.ColarAgendamentoMecanico(request.BotaoColar, modulo);
                    break;
                case 2:
                    result = ofiMecanicoModulo.AjustarHorarioMecanico(request.AnteciparAtrasar, "-");
                    break;
                case 3:
                    result = ofiMecanicoModulo.AjustarHorarioMecanico(request.AnteciparAtrasar, "+");
                    break;
            }

            return result;
        }

        /// <summary>
        /// Lists the start times, formatted "HH:mm", still open for an advisor on model.Data.
        /// </summary>
        public List<string> ReagendamentoConsultorVerHorarioDisponivel(ObterHorarioDisponivelModel model)
        {
            var agora = DateTime.Now;
            var ofiParametro = ofiParametroModulo.ObterDtaCalendario(model.Empresa, model.Revenda, model.Data);

            // A calendar date with a year above 1900 blocks the day: the call stops with a
            // BeltaroException carrying status 412 before any hours are read.
            if (ofiParametro.Year > 1900)
            {
                throw new BeltaroException("Não é permitido agendamento no Domingo.", (StackTrace)null, 412);
            }

            var horarioConsultor = fatVendedorModulo.ObterHoraVendedor(model.Empresa, model.Revenda, model.Consultor, model.Data);
            var horariosDisponiveis = new List<string>();
            // With no advisor hours on record, the list is returned empty.
            if (horarioConsultor != null)
            {
                var horaInicio = horarioConsultor.HoraInicio;
                var horaFim = horarioConsultor.HoraFim;
                var tempoAtendimento = horarioConsultor.TempoAtendimento;
                // Missing break bounds become default DateTime values, whose time of day is 00:00,
                // so an unset break only catches a slot landing exactly on midnight.
                var intervalo1Ini = horarioConsultor.Intervalo1Ini.GetValueOrDefault();
                var intervalo1Fim = horarioConsultor.Intervalo1Fim.GetValueOrDefault();
                var intervalo2Ini = horarioConsultor.Intervalo2Ini.GetValueOrDefault();
                var intervalo2Fim = horarioConsultor.Intervalo2Fim.GetValueOrDefault();
                var intervalo3Ini = horarioConsultor.Intervalo3Ini.GetValueOrDefault();
                var intervalo3Fim = horarioConsultor.Intervalo3Fim.GetValueOrDefault();
                var hora = horaInicio;
                // The past-slot cutoff uses the database clock, replacing the DateTime.Now value
                // read above.
                agora = new FuncoesGerais().DataHoraBD();

                // Iterates while CompareDateTime reports -1 for hora against HoraFim.
                while (CNPUtils.CompareDateTime(hora, horaFim) == -1)
                {
                    var dateTimeAtendimento = (model.Data.Date + hora.TimeOfDay);

                    // A slot is offered only if no active booking covers that moment and it is not
                    // earlier than now.
                    if (VerificaAtendimento(model.Empresa, model.Revenda, model.Consultor, dateTimeAtendimento) == null && dateTimeAtendimento >= agora)
                    {
                        horariosDisponiveis.Add((hora.ToString("HH:mm")));
                    }

                    // Example: start 08:00, step 00:30, first break 12:00–13:00. Slots 08:00
                    // through 11:30 are checked. 11:30 plus 30 minutes lands on 12:00, inside the
                    // inclusive break range, so hora jumps to 13:00 and 12:00 is never offered.
                    hora += tempoAtendimento.TimeOfDay;

                    if (hora.TimeOfDay >= intervalo1Ini.TimeOfDay && hora.TimeOfDay <= intervalo1Fim.TimeOfDay)
                    {
                        hora = intervalo1Fim;
                    }

                    // Breaks are tested one after another, so a jump to the end of break 1 that
                    // falls inside break 2 is carried on to break 2's end.
                    if (hora.TimeOfDay >= intervalo2Ini.TimeOfDay && hora.TimeOfDay <= intervalo2Fim.TimeOfDay)
                    {
                        hora = intervalo2Fim;
                    }

                    if (hora.TimeOfDay >= intervalo3Ini.TimeOfDay && hora.TimeOfDay <= intervalo3Fim.TimeOfDay)
                    {
                        hora = intervalo3Fim;
                    }
                }
            }

            return horariosDisponiveis;
        }

        /// <summary>
        /// Lists candidate end times, formatted "HH:mm", for a booking starting at DataTermino's
        /// time of day on model.Data. It steps by the advisor's service time and stops at the first
        /// conflicting booking.
        /// </summary>
        public List<string> ReagendamentoHorariosDisponiveisTermino(ObterHorariosDisponiveisTerminoModel model)
        {
            var horarioConsultor = fatVendedorModulo.ObterHoraVendedor(model.Empresa, model.Revenda, model.Consultor, model.Data);
            var horariosDisponiveis = new List<string>();
            var diaInicioAgenda = model.Data.Date + model.DataTermino.TimeOfDay;
            // The first candidate is one service step after the start. The loop runs while the
            // candidate's time is at or before HoraFim, so the closing hour itself can be
            // returned.
            var horaInicioAgenda = diaInicioAgenda + horarioConsultor.TempoAtendimento.TimeOfDay;

            while (horaInicioAgenda.TimeOfDay <= horarioConsultor.HoraFim.TimeOfDay)
            {
                // After a break jump, the candidate carries the break value's date, so only its
                // time of day is recombined with the start's date before the lookup.
                var horaInicioAgendaVerifica = diaInicioAgenda.Date + horaInicioAgenda.TimeOfDay;
                var atendimento = VerificaAtendimento(model.Empresa, model.Revenda, model.Consultor, horaInicioAgendaVerifica);

                // A free candidate is offered unless it equals a break end, since the break start
                // has already been offered for that stretch below.
                if (atendimento == null)
                {
                    if (horaInicioAgenda.TimeOfDay != horarioConsultor.Intervalo1Fim.GetValueOrDefault().TimeOfDay
                        && horaInicioAgenda.TimeOfDay != horarioConsultor.Intervalo2Fim.GetValueOrDefault().TimeOfDay
                        && horaInicioAgenda.TimeOfDay != horarioConsultor.Intervalo3Fim.GetValueOrDefault().TimeOfDay)
                    {
                        horariosDisponiveis.Add(horaInicioAgenda.ToString("HH:mm"));
                    }
                }
                else
                {
                    // With a booking found, a candidate on a break end stops the search at once.
                    if (horaInicioAgenda.TimeOfDay == horarioConsultor.Intervalo1Fim.GetValueOrDefault().TimeOfDay
                        || horaInicioAgenda.TimeOfDay == horarioConsultor.Intervalo2Fim.GetValueOrDefault().TimeOfDay
                        || horaInicioAgenda.TimeOfDay == horarioConsultor.Intervalo3Fim.GetValueOrDefault().TimeOfDay)
                    {
                        break;
                    }

                    // The candidate is still offered when the found booking starts exactly at the
                    // start moment or exactly at the candidate. If the booking starts at any
                    // moment other than the start, the list ends after this step.
                    if (diaInicioAgenda == atendimento.DtaAgendamento)
                    {
                        horariosDisponiveis.Add(horaInicioAgenda.ToString("HH:mm"));
                    }

                    if (horaInicioAgendaVerifica == atendimento.DtaAgendamento)
                    {
                        horariosDisponiveis.Add(horaInicioAgenda.ToString("HH:mm"));
                    }
                    if (diaInicioAgenda != atendimento.DtaAgendamento)
                    {
                        break;
                    }
                }

                horaInicioAgenda += horarioConsultor.TempoAtendimento.TimeOfDay;

                // When the next candidate falls in a break, it is offered only if it sits exactly
                // on the break start, since the range check already requires it to be at or after
                // that start; then it jumps to the break end. Example: start 10:00, step 00:30,
                // break 12:00–13:00 gives 10:30, 11:00, 11:30 and 12:00; then 13:00 is skipped as
                // a break end and 13:30 follows.
                if (horaInicioAgenda.TimeOfDay >= horarioConsultor.Intervalo1Ini.GetValueOrDefault().TimeOfDay &&
                    horaInicioAgenda.TimeOfDay <= horarioConsultor.Intervalo1Fim.GetValueOrDefault().TimeOfDay)
                {
                    if (horaInicioAgenda.TimeOfDay <= horarioConsultor.Intervalo1Ini.GetValueOrDefault().TimeOfDay)
                    {
                        horariosDisponiveis.Add(horaInicioAgenda.ToString("HH:mm"));
                    }
                    horaInicioAgenda = horarioConsultor.Intervalo1Fim.GetValueOrDefault();
                }

                if (horaInicioAgenda.TimeOfDay >= horarioConsultor.Intervalo2Ini.GetValueOrDefault().TimeOfDay &&
                    horaInicioAgenda.TimeOfDay <= horarioConsultor.Intervalo2Fim.GetValueOrDefault().TimeOfDay)
                {
                    if (horaInicioAgenda.TimeOfDay <= horarioConsultor.Intervalo2Ini.GetValueOrDefault().TimeOfDay)
                    {
                        horariosDisponiveis.Add(horaInicioAgenda.ToString("HH:mm"));
                    }
                    horaInicioAgenda = horarioConsultor.Intervalo2Fim.GetValueOrDefault();
                }

                if (horaInicioAgenda.TimeOfDay >= horarioConsultor.Intervalo3Ini.GetValueOrDefault().TimeOfDay &&
                    horaInicioAgenda.TimeOfDay <= horarioConsultor.Intervalo3Fim.GetValueOrDefault().TimeOfDay)
                {
                    if (horaInicioAgenda.TimeOfDay <= horarioConsultor.Intervalo3Ini.GetValueOrDefault().TimeOfDay)
                    {
                        horariosDisponiveis.Add(horaInicioAgenda.ToString("HH:mm"));
                    }
                    horaInicioAgenda = horarioConsultor.Intervalo3Fim.GetValueOrDefault();
                }

            }
            return horariosDisponiveis;
        }

        /// <summary>
        /// Finds the advisor's booking covering dataAgenda; callers treat a null result as a free
        /// moment. A booking counts if its situation is not 8, or is 8 with SITUACAO_AGENDAMENTO
        /// 'C', and its SITUACAO_AGENDAMENTO is null or 'C'. It covers the moment when it starts
        /// exactly then, or started earlier and ends after it, so a booking ending exactly at
        /// dataAgenda leaves that moment free.
        /// </summary>
        private ObterDtaAgendamento VerificaAtendimento(int empresa, int revenda, int consultor, DateTime dataAgenda)
        {
            var query = @"SELECT DTA_AGENDAMENTO DtaAgendamento
                           FROM OFI_ATENDIMENTO 
                           WHERE EMPRESA = :empresa 
                           and REVENDA = :revenda 
                           and VENDEDOR_AGENDADO = :consultor 
                           and ((SITUACAO <> 8) or (SITUACAO = 8 
                           and SITUACAO_AGENDAMENTO = 'C')) 
                           and (SITUACAO_AGENDAMENTO is null or SITUACAO_AGENDAMENTO = 'C') 
                           and ((DTA_AGENDAMENTO = :Data ) 
                           or (DTA_AGENDAMENTO >= :Data and DTA_AGENDAMENTO < :Data) 
                           or (DTA_AGENDAMENTO < :Data and DTA_TERMINO > :Data))";

            return base.DbContext.Obter<ObterDtaAgendamento>(query, new { empresa, revenda, consultor, Data = dataAgenda });
        }

        /// <summary>
        /// Reschedules an advisor booking, then logs a follow-up, sets reminders, sends SMS and
        /// notifies brand systems. Any error is rethrown as BeltaroException, carrying only the
        /// message.
        /// </summary>
        public string ReagendamentoAgendaConsultor(OfiAtendimentoReagendamentoModel model, System.Data.Common.DbTransaction conexao = null)
        {
            try
            {
                var codEnvioSMS = 0;
                // A contact whose service order situation is 9 cannot be rescheduled; this check
                // runs before any write.
                if (ofiOrdemServicoModulo.ObterSituacaoOSContato(model.Empresa, model.Revenda, model.Contato) == 9)
                {
                    throw new BeltaroException("Não é permitido alterar agendamento com O.S. encerrada.");
                }

                // The booking itself is changed first, and every later step runs after that
                // change.
                ofiAtendimentoModulo.ReagendamentoAgendaConsultor(model);
                cacContatoModulo.UpdateCacContatoStatusSMS(model.Empresa, model.Revenda, model.Contato);

                var modulo = new CacProvidenciaModulo(base.DbContext);
                var parametros = moduloOfiParametro.OfiParametroDictionary(model.Empresa, model.Revenda);
                var formaContato = Convert.ToInt32(parametros["FORMA_CONTATO"]);
                var nomeConsultor = ofiAtendimentoModulo.NomeVendedor(model.Empresa, model.Revenda, model.Contato);
                // The follow-up text joins the new date, the advisor name and the literal
                // ".MontaPlacaChassi". The dealer's FORMA_CONTATO parameter fills both
                // contact-form arguments.
                var textoProvidencia = model.DtaAgendamento.ToString() + ".Consultor:" + nomeConsultor + ".MontaPlacaChassi";

                modulo.NovaProvidencia(model.Empresa,model.Revenda,model.Contato,0, -1, formaContato, formaContato, textoProvidencia, default, -1, "S", "N", "A", "M", "N", "", default);

                var marcaRevenda = new GerRevendaModulo(model.Empresa, model.Revenda);
                var marca = GerMarcaModulo.ObterMarca(model.Empresa, model.Revenda);

                //Renault
                if (CNPMarcas.VerificaMarca(marca, "RENA") && renParametroModulo.RenUtilizaAgendaOline(model.Empresa, model.Revenda) == "S")
                {
                    ofiAtendimentoModulo.AgendaOnline(model.Empresa, model.Revenda, model.Contato);
                }

                // Reminder flags are recomputed against the new booking date.
                AtualizaLembrarAgendamento(model.Empresa, model.Revenda, model.Contato);
                if (new CacParametroModulo(model.Empresa, model.Revenda).UsaSMS())
                {
                    // The SMS request is keyed by the contact number, with an empty message passed
                    // by reference.
                    if (codEnvioSMS <= 0)
                    {
                        codEnvioSMS = model.Contato;
                        var mensagem = "";
                        aberturaOSModulo.SolicitaEnvioSMS(model.Empresa, model.Revenda, model.UsuarioLogado, ref conexao, codEnvioSMS, 1, "", ref mensagem);
                    }
                }

                // With the CRP product enabled, a post-sale contact of type "14" is recorded for
                // the booking's billing client; ClienteFaturamento.Value requires that client to
                // be set.
                if (ChaveMelveLinModulo.ProdutoLiberado(model.Empresa, "CRP"))
                {
                    var atendimento = ofiAtendimentoModulo.ObterAtendimento(model.Empresa, model.Revenda, model.Contato);
                    if (atendimento != null)
                    {
                        var grava = new GravaContatoPosVenda();
                        grava.GravaContatoPV(model.Empresa, model.Revenda, atendimento.ClienteFaturamento.Value, model.Contato, 0, "14");
                    }
                }

                if (vwbParametroModulo.UtilizaSob(model.Empresa, model.Revenda))
                {
                    // Errors from the SOB send are absorbed here: the catch marks the agenda
                    // record through ofiAtendimentoModulo, and rescheduling goes on.
                    try
                    {
                        var result = moduloFuncoesGeraisOficina.EnviaAgendamentoSOB(model.Empresa, model.Revenda, model.Contato, model.UsuarioLogado, 3, "A", conexao);
                        if (!string.IsNullOrEmpty(result) && result != "0")
                        {
                            ofiAtendimentoModulo.UpdateAgendaFordEnviada(model.Empresa, model.Revenda, model.Contato);
                            throw new BeltaroException("Horário indisponível! Já há um agendamento deste horário no site. É necessário efetuar um reagendamento deste contato no BRAVOS.");
                        }
                    }
                    catch
                    {
                        ofiAtendimentoModulo.UpdateAgendaFordEnviada(model.Empresa, model.Revenda, model.Contato);
                    }
                }

                // Brand-specific follow-ups run last, each only when the dealer's brand matches
                // the checked code.
                if (CNPMarcas.VerificaMarca(marca, "NISS"))
                {
                    ofiAtendimentoModulo.IdAgendamentoSB(model.Empresa, model.Revenda, model.Contato);
                }

                if (CNPMarcas.VerificaMarca(marca, "GM"))
                {
                    ofiAtendimentoModulo.UpdateAgendaFordEnviadaXentry(model.Empresa, model.Revenda, model.Contato, "A");
                }

                return "Reagendamento feito com sucesso.";
            }
            catch (Exception e)
            {
                throw new BeltaroException(e.Message);
            }
        }

        /// <summary>
        /// Sets the contact's reminder flag from how near the booking is. It needs a positive
        /// contact, an existing booking and a scheduling date; otherwise nothing changes. The
        /// optional transaction is passed to both reads.
        /// </summary>
        public void AtualizaLembrarAgendamento(int empresa, int revenda, long contato, System.Data.IDbTransaction transaction = null)
        {
            if (contato > 0)
            {
                var atendimento = ofiAtendimentoModulo.ObterAtendimento(empresa, revenda, contato, transaction);

                if (atendimento != null)
                {
                    if (atendimento.DtaAgendamento.HasValue)
                    {
                        var dataAtendimento = atendimento.DtaAgendamento.Value;
                        var consulta = ofiParametroModulo.RetornaTolerancias(empresa, revenda, transaction);

                        // Flag 1 is written when the booking falls before the UltimaHora value of
                        // now plus AgendaDiasTolerPre days. Flag 2 is written only when the
                        // booking equals that value for AgendaDiasTolerLem days. Both writes can
                        // run, with 2 written last.
                        if (dataAtendimento < System.DateTime.Now.AddDays(consulta.AgendaDiasTolerPre).UltimaHora())
                        {
                            cacContatoModulo.UpdateCacContatoLembrar(empresa, revenda, contato, 1);
                        }

                        if (dataAtendimento == System.DateTime.Now.AddDays(consulta.AgendaDiasTolerLem).UltimaHora())
                        {
                            cacContatoModulo.UpdateCacContatoLembrar(empresa, revenda, contato, 2);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Deletes an advisor booking after the blocking checks. It notifies the brand systems
        /// first; the shared ExcluirAgendamento then performs the deletion with "E".
        /// </summary>
        public string ExcluirAgendamentoConsultor(ExcluirAgendamentoConsultorModel model)
        {
            var parametroModulo = new GerRevendaModulo(model.Empresa, model.Revenda);
            var marca = GerMarcaModulo.ObterMarca(model.Empresa, model.Revenda);

            // A pending follow-up blocks deletion only for brand code "RENA"; an existing service
            // order blocks it for every brand.
            if (CNPMarcas.VerificaMarca(marca, "RENA") && ofiPecaPendenteModulo.VerificaTemProvidencia(model.Empresa, model.Revenda, model.Contato))
            {
                throw new BeltaroException("Tem providência, não permitida exclusão.");
            }

            if (ofiOrdemServicoModulo.VerificaTemOrdemServico(model.Empresa, model.Revenda, model.Contato))
            {
                throw new BeltaroException("Existe ordem de serviço, não permitida exclusão.");
            }

            var atendimento = ofiAtendimentoModulo.ObterAtendimento(model.Empresa, model.Revenda, model.Contato);
            if (CNPMarcas.VerificaMarca(marca, "GM") && atendimento != null)
            {
                ofiAtendimentoModulo.UpdateAgendaFordEnviadaXentry(model.Empresa, model.Revenda, model.Contato, "E");
            }

            // For brand code "VW" with TipoMarca "A" and SOB in use, code 4 is sent. A non-empty
            // reply or any exception marks the record "N", and deletion continues either way.
            if (CNPMarcas.VerificaMarca(marca, "VW") && parametroModulo.TipoMarca == "A" && atendimento != null)
            {
                if (vwbParametroModulo.UtilizaSob(model.Empresa, model.Revenda))
                {
                    try
                    {
                        var result = moduloFuncoesGeraisOficina.EnviaAgendamentoSOB(model.Empresa, model.Revenda, model.Contato, 0, 4, "A");
                        if (!string.IsNullOrEmpty(result))
                        {
                            ofiAtendimentoModulo.UpdateAgendaFordEnviadaXentry(model.Empresa, model.Revenda, model.Contato, "N");
                        }
                    }
                    catch
                    {
                        ofiAtendimentoModulo.UpdateAgendaFordEnviadaXentry(model.Empresa, model.Revenda, model.Contato, "N");
                    }
                }
            }

            return ExcluirAgendamento(
                    model.Empresa,
                    model.Revenda,
                    model.Contato,
                    model.MotivoExclusaoAgendamento,
                    model.ObservacaoExclusao,
                    parametroModulo,
                    model.Usuario,
                    "E"
            );
        }

        /// <summary>
        /// Deletion entry for the reception flow: it passes no observation text, a new
        /// GerRevendaModulo for the dealer and null as the ninth argument. The caller's contact
        /// form is passed on, again with "E".
        /// </summary>
        public string ExcluirAgendamentoFluxoReceptivoOficina(int empresa, int revenda, long contato, int motivoExclusao, int usuario, int pformaContato)
        {
            return ExcluirAgendamento(
                empresa,
                revenda,
                contato,
                motivoExclusao,
                "",
                new GerRevendaModulo(empresa, revenda),
                usuario,
                "E",
                null,
                pformaContato
        );
        }

    }
}
