/*
 * Builds the data behind a workshop's progress and execution views by reading OFI_CDT (time
 * records per service order launch and mechanic) together with service, mechanic, section and
 * scheduling data. The progress method starts from every mechanic assignment whose service is in
 * situation 'E'. For each one it adds closed hours to the elapsed time of an open record, removes
 * shift breaks that fall inside it, and turns the total into a percentage of the service's
 * quantity. The execution method lists the requested services of an order, or the scheduled
 * services of a contact when the order has none, and appends the contact's solicitations. The
 * remaining helpers either query OFI_CDT directly or move schedule times onto a given day and map
 * CDT parameters. The only shared state is DbContext; each other module is created inside the
 * method that uses it.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Oficina.CDT;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace MelveLin.Oficina.Modulo
{
    public partial class OfiCdtModulo : BaseModulo
    {
        #region Get

        /// <summary>
        /// Returns one entry per mechanic assignment row found by the main query, ordered by
        /// mechanic name. Worked time is the sum of closed ('F') CDT hours plus the elapsed time of
        /// an open ('A') CDT. Break lengths are taken off that open part when it spans them. The
        /// result does not depend on the service's overall state beyond SOS.SITUACAO = 'E'.
        /// </summary>
        public List<RetornaDadosBotaoAndamento> BotaoAndamentoCDT(int empresa, int revenda)
        {
            var retorno = new List<RetornaDadosBotaoAndamento>();
            // Created once outside the loop and reused to read each mechanic's schedule through
            // the mechanic's HorarioOficina code.
            OfiHorarioMecanicoModulo ofiHorarioMecanicoModulo = new OfiHorarioMecanicoModulo();

            // Joins each mechanic-service link to its service line and to the mechanic, keeping
            // only service lines in situation 'E'. The correlated subqueries read the service
            // model, labour code and its short description from OFI_SERVICO and OFI_MAODEOBRA. A
            // service line with several mechanics yields one row per mechanic.
            var dadosMecanicos = DbContext.ObterLista<DadosMecanico>(@"SELECT CAST(MSS.MECANICO AS NUMERIC(7)) Mecanico,
                                                                      MEC.NOME Nome,
                                                                      MEC.HORARIO_OFICINA HorarioOficina,
                                                                      MSS.NRO_OS NroOs,
                                                                      MSS.NRO_LANCAMENTO NroLancamento,
                                                                      SOS.SERVICO Servico,
                                                                      SOS.DESCRICAO Descricao,
                                                                      (select MODELO_SERVICO from OFI_SERVICO 
                                                                        where EMPRESA = SOS.EMPRESA 
                                                                          and SERVICO = SOS.SERVICO) ModeloServico,
                                                                      (select MAODEOBRA from OFI_SERVICO
                                                                        where EMPRESA = SOS.EMPRESA
                                                                          and SERVICO = SOS.SERVICO) MaodeObra,
                                                                      CAST((select MO.DES_RESUMIDA from OFI_SERVICO SERV, OFI_MAODEOBRA MO
                                                                             where SERV.EMPRESA = SOS.EMPRESA
                                                                               and SERV.SERVICO = SOS.SERVICO
                                                                               and MO.EMPRESA = SERV.EMPRESA
                                                                               and MO.MAODEOBRA = SERV.MAODEOBRA) as VARCHAR(40)) DesResumida,
                                                                      SOS.QUANTIDADE Quantidade
                                                                 from OFI_MECANICO_SERVICO_OS MSS, OFI_SERVICO_OS SOS, OFI_MECANICO MEC
                                                                where MSS.EMPRESA = :empresa
                                                                  and MSS.REVENDA = :revenda
                                                                  and SOS.EMPRESA = MSS.EMPRESA
                                                                  and SOS.REVENDA = MSS.REVENDA
                                                                  and SOS.NRO_OS = MSS.NRO_OS
                                                                  and SOS.NRO_LANCAMENTO = MSS.NRO_LANCAMENTO
                                                                  and SOS.SITUACAO = 'E'
                                                                  and MEC.EMPRESA = SOS.EMPRESA
                                                                  and MEC.REVENDA = SOS.REVENDA
                                                                  and MEC.MECANICO = MSS.MECANICO
                                                                order by MEC.NOME",
                                                                new { empresa, revenda });

            foreach (var dados in dadosMecanicos)
            {
                RetornaDadosBotaoAndamento retornaDadosBotaoAndamento = new RetornaDadosBotaoAndamento();
                // Captured once per row and used as the "now" that closes an open CDT and that is
                // tested against each break end.
                DateTime horaSaida = DateTime.Now;

                // All schedule bounds stay null when the mechanic has no schedule. Every break
                // deduction below requires a non-null bound, so no deduction happens in that case.
                DateTime? inicioServicoAberto = null;
                DateTime? horaInicialTurno1 = null;
                DateTime? horaFinalTurno1 = null;
                DateTime? horaInicialTurno2 = null;
                DateTime? horaFinalTurno2 = null;
                DateTime? inicioTurno2 = null;
                DateTime? finalTurno1 = null;

                // Midnight of today. The schedule times are rebuilt on this date, and a missing
                // interval bound falls back to it.
                DateTime dataAtual = DateTime.Now.Date;
                double tempoTrabalhado = 0;

                retornaDadosBotaoAndamento.Mecanico = dados.Mecanico;
                retornaDadosBotaoAndamento.DesMecanico = dados.Nome;
                retornaDadosBotaoAndamento.NroOs = dados.NroOs;
                retornaDadosBotaoAndamento.NroLancamento = dados.NroLancamento;
                retornaDadosBotaoAndamento.Servico = dados.Servico;
                retornaDadosBotaoAndamento.ModeloServico = dados.ModeloServico;
                retornaDadosBotaoAndamento.MaodeObra = dados.MaodeObra;
                retornaDadosBotaoAndamento.DesMaodeObra = dados.Descricao;
                retornaDadosBotaoAndamento.Tpr = dados.Quantidade;

                // The earliest CDT start for this OS, launch and mechanic, in any situation. It
                // feeds only the displayed start text.
                var dtaInicioCdt = DbContext.ObterScalar<DateTime?>("select min(DTA_INICIO) \n" +
                                                                "from OFI_CDT\n" +
                                                                "where EMPRESA = :empresa\n" +
                                                                "and REVENDA = :revenda\n" +
                                                                "and NRO_OS = :nroOs\n" +
                                                                "and NRO_LANCAMENTO = :nroLancamento\n" +
                                                                "and MECANICO = :mecanico",
                                                                new { empresa, revenda, dados.NroOs, dados.NroLancamento, dados.Mecanico });

                // A missing start leaves InicioServico null instead of an empty string. Otherwise
                // the start is shown as day/month/year followed by hours, minutes and seconds.
                retornaDadosBotaoAndamento.InicioServico = dtaInicioCdt == null ? null : dtaInicioCdt.Value.ToString("dd/MM/yyyy - HH:mm:ss");

                // Only closed ('F') records count here. SQL SUM over no matching rows returns
                // NULL, which leaves tempoTrabalhado at 0.
                var tempoTrabalhadoCDT = DbContext.ObterScalar<double?>(@" SELECT SUM (HORA_REAL)
                                                                        FROM OFI_CDT
                                                                       where EMPRESA = :empresa
                                                                         and REVENDA = :revenda
                                                                         and NRO_OS = :nroOs
                                                                         and NRO_LANCAMENTO = :nroLancamento
                                                                         and MECANICO = :mecanico  
                                                                         and SITUACAO = 'F'",
                                                                new { empresa, revenda, dados.NroOs, dados.NroLancamento, dados.Mecanico });

                if (tempoTrabalhadoCDT != null)
                {
                    tempoTrabalhado = tempoTrabalhadoCDT ?? 0;
                }

                // Reads the start of the open ('A') CDT for the same key. Null means nothing is
                // running, and then no elapsed time and no break deduction is applied.
                var inicioEmAberto = DbContext.ObterScalar<DateTime?>("select DTA_INICIO\n" +
                                                                        "from OFI_CDT\n" +
                                                                       "where EMPRESA = :empresa\n" +
                                                                       "and REVENDA = :revenda\n" +
                                                                       "and NRO_OS = :nroOs\n" +
                                                                       "and NRO_LANCAMENTO = :nroLancamento\n" +
                                                                       "and MECANICO = :mecanico\n" +
                                                                       "and SITUACAO = 'A'",
                                                                       new { empresa, revenda, dados.NroOs, dados.NroLancamento, dados.Mecanico });

                if (inicioEmAberto != null)
                {
                    inicioServicoAberto = inicioEmAberto.Value;
                    // Adds the time from the open start to now. It uses the value MinutesBetween
                    // gives for the two times of day, divided by 60 and rounded to two decimals.
                    // Only times of day are used, so the calendar date of the open start plays no
                    // part.
                    tempoTrabalhado += System.Math.Round((horaSaida.TimeOfDay.MinutesBetween(inicioServicoAberto.Value.TimeOfDay) / 60), 2);
                }

                // The schedule is looked up by the mechanic's HorarioOficina. When it returns
                // null, all turn and interval bounds stay null.
                var horariosMec = ofiHorarioMecanicoModulo.GetOfiHorarioMecanico(empresa, revenda, dados.HorarioOficina);
                if (horariosMec != null)
                {
                    // Each interval bound keeps its stored time of day but is placed on today's
                    // date so it can be compared with now. A missing bound becomes today's
                    // midnight. Its TimeOfDay is then zero, and no open start can be earlier than
                    // that, so the matching deduction below is skipped.
                    horaInicialTurno1 = horariosMec.inicioIntervalo1 != null ? new DateTime(dataAtual.Year, dataAtual.Month, dataAtual.Day, horariosMec.inicioIntervalo1.Value.Hour, horariosMec.inicioIntervalo1.Value.Minute, horariosMec.inicioIntervalo1.Value.Second) : dataAtual;
                    horaFinalTurno1 = horariosMec.finalIntervalo1 != null ? new DateTime(dataAtual.Year, dataAtual.Month, dataAtual.Day, horariosMec.finalIntervalo1.Value.Hour, horariosMec.finalIntervalo1.Value.Minute, horariosMec.finalIntervalo1.Value.Second) : dataAtual;

                    horaInicialTurno2 = horariosMec.inicioIntervalo2 != null ? new DateTime(dataAtual.Year, dataAtual.Month, dataAtual.Day, horariosMec.inicioIntervalo2.Value.Hour, horariosMec.inicioIntervalo2.Value.Minute, horariosMec.inicioIntervalo2.Value.Second) : dataAtual;
                    horaFinalTurno2 = horariosMec.finalIntervalo2 != null ? new DateTime(dataAtual.Year, dataAtual.Month, dataAtual.Day, horariosMec.finalIntervalo2.Value.Hour, horariosMec.finalIntervalo2.Value.Minute, horariosMec.finalIntervalo2.Value.Second) : dataAtual;

                    // inicioTurno2 and finalTurno1 are read without a null check and are likewise
                    // placed on today's date. They mark the gap between the first and second turn.
                    inicioTurno2 = new DateTime(dataAtual.Year, dataAtual.Month, dataAtual.Day, horariosMec.inicioTurno2.Hour, horariosMec.inicioTurno2.Minute, horariosMec.inicioTurno2.Second);
                    finalTurno1 = new DateTime(dataAtual.Year, dataAtual.Month, dataAtual.Day, horariosMec.finalTurno1.Hour, horariosMec.finalTurno1.Minute, horariosMec.finalTurno1.Second);
                }

                // Interval 1 is deducted only when the open CDT began before the interval ended
                // and now is past that end. A record started after the break, or a check made
                // before it ends, keeps the full elapsed time.
                if (inicioServicoAberto != null && horaFinalTurno1 != null)
                {
                    if (inicioServicoAberto.Value.TimeOfDay < horaFinalTurno1.Value.TimeOfDay)
                    {
                        if (horaSaida.TimeOfDay > horaFinalTurno1.Value.TimeOfDay)
                        {
                            // The length of interval 1 is made non-negative, so the order of the
                            // two arguments to MinutesBetween does not change the amount removed.
                            var minutos = horaFinalTurno1.Value.TimeOfDay.MinutesBetween(horaInicialTurno1.Value.TimeOfDay);
                            if (minutos < 0)
                            {
                                minutos *= -1;
                            }

                            tempoTrabalhado -= System.Math.Round((minutos / 60), 2);
                        }
                    }
                }

                // The same rule applied to the gap between the end of turn 1 and the start of turn
                // 2. It is removed when the open CDT started before turn 1 ended and now is past
                // that point.
                if (inicioServicoAberto != null && finalTurno1 != null)
                {
                    if (inicioServicoAberto.Value.TimeOfDay < finalTurno1.Value.TimeOfDay)
                    {
                        if (horaSaida.TimeOfDay > finalTurno1.Value.TimeOfDay)
                        {
                            // inicioTurno2 is set together with finalTurno1, so it is present
                            // whenever this block runs.
                            var minutos = finalTurno1.Value.TimeOfDay.MinutesBetween(inicioTurno2.Value.TimeOfDay);
                            if (minutos < 0)
                            {
                                minutos *= -1;
                            }

                            tempoTrabalhado -= System.Math.Round((minutos / 60), 2);
                        }
                    }
                }

                // The same rule for interval 2. The open CDT must have started before interval 2
                // ended and now must be past its end. All three deductions are independent, so one
                // open record can lose every break it spans.
                if (inicioServicoAberto != null && horaFinalTurno2 != null)
                {
                    if (inicioServicoAberto.Value.TimeOfDay < horaFinalTurno2.Value.TimeOfDay)
                    {
                        if (horaSaida.TimeOfDay > horaFinalTurno2.Value.TimeOfDay)
                        {
                            var minutos = horaFinalTurno2.Value.TimeOfDay.MinutesBetween(horaInicialTurno2.Value.TimeOfDay);
                            if (minutos < 0)
                            {
                                minutos *= -1;
                            }
                            tempoTrabalhado -= System.Math.Round((minutos / 60), 2);
                        }
                    }
                }

                retornaDadosBotaoAndamento.TempoTrabalhado = tempoTrabalhado;
                // PeriodoTrabalhado is worked time as a percentage of the service quantity. For
                // example, 1.5 hours worked on a quantity of 2 gives 1.5 * 100 / 2 = 75. Worked
                // time over the quantity gives values above 100.
                if (dados.Quantidade > 0)
                {
                    retornaDadosBotaoAndamento.PeriodoTrabalhado = System.Math.Round(((tempoTrabalhado * 100) / dados.Quantidade), 2);
                }
                else
                {
                    // A zero or negative quantity gives 0 and avoids dividing by zero.
                    retornaDadosBotaoAndamento.PeriodoTrabalhado = 0;
                }

                retorno.Add(retornaDadosBotaoAndamento);

            }
            return retorno;
        }

        /// <summary>
        /// Builds the execution view for one service order. Each service line of the order gets a
        /// situation taken from its CDT, or from its scheduling when it has no CDT. When the order
        /// list is null, the contact's scheduled services are shown instead. The contact's
        /// solicitations are added in every case.
        /// </summary>
        public RetornaDadosBotaoExecucao BotaoExecucao(int empresa, int revenda, int nroOs, long contato)
        {
            GerRevendaModulo gerRevendaModulo = new GerRevendaModulo();

            OfiServicoOSModulo ofiServicoOSModulo = new OfiServicoOSModulo();
            OfiServicoModulo ofiServicoModulo = new OfiServicoModulo();
            OfiProgramacaoOficinaModulo ofiProgramacaoOficinaModulo = new OfiProgramacaoOficinaModulo();
            OfiSolicitacaoModulo ofiSolicitacaoModulo = new OfiSolicitacaoModulo();
            RetornaDadosBotaoExecucao response = new RetornaDadosBotaoExecucao();

            response.ServicosRequisitados = new List<DadosServicosRequisitados>();
            response.Solicitacoes = new List<DadosSolicitacoes>();
        
            // Passing -1 for the two middle filters and null for the last one is how every service
            // line of the order is requested. A null result selects the contact-based branch
            // below.
            var listaOfiServicoOs = ofiServicoOSModulo.ObterListaOfiServicoOs(empresa, revenda, nroOs, -1, -1, null);

            if (listaOfiServicoOs != null)
            {
                foreach (var servicoOs in listaOfiServicoOs)
                {
                    DadosServicosRequisitados dadosServicosRequisitados = new DadosServicosRequisitados();

                    dadosServicosRequisitados.Lancamento = (int)servicoOs.NroLancamento;
                    dadosServicosRequisitados.Solicitacao = servicoOs.NroSolicitacao;
                    dadosServicosRequisitados.Modelo = servicoOs.ModeloServico;

                    // For the "GM" brand the labour code gets its engineering detail and
                    // additional service appended with "-". For example, labour "X" with detail
                    // "D" and additional "A" becomes "X-D-A". An empty part is skipped without a
                    // separator. The brand is looked up again for each service line.
                    if (gerRevendaModulo.ObterMarca(empresa, revenda) == "GM")
                    {
                        dadosServicosRequisitados.MaodeObra = servicoOs.MaoDeObra;

                        var detalhamentoEAdicional = ofiServicoModulo.RetornaDetalhamentoEAdicional(empresa, servicoOs.Servico);

                        if (!string.IsNullOrEmpty(detalhamentoEAdicional.DetalhamentoEngenharia))
                        {
                            dadosServicosRequisitados.MaodeObra = dadosServicosRequisitados.MaodeObra + "-" + detalhamentoEAdicional.DetalhamentoEngenharia;
                        }

                        if (!string.IsNullOrEmpty(detalhamentoEAdicional.AdicionalServico))
                        {
                            dadosServicosRequisitados.MaodeObra = dadosServicosRequisitados.MaodeObra + "-" + detalhamentoEAdicional.AdicionalServico;
                        }
                    }
                    else
                    {
                        dadosServicosRequisitados.MaodeObra = servicoOs.MaoDeObra;
                    }

                    // An existing CDT takes precedence over scheduling. Situation 'F' shows as
                    // closed, and any other situation shows as in service.
                    var cdtPorOs = RetornaDadosCDTPorOs(empresa, revenda, servicoOs.NroOS, servicoOs.NroLancamento);

                    if (cdtPorOs != null)
                    {
                        if (cdtPorOs.Situacao == 'F')
                        {
                            dadosServicosRequisitados.Situacao = "Fechado";
                        }
                        else
                        {
                            dadosServicosRequisitados.Situacao = "Em Serviço";
                        }

                        dadosServicosRequisitados.Agendado = null;
                        dadosServicosRequisitados.Inicio = cdtPorOs.DtaInicio;
                        // Termino is only set when the CDT has an end date, otherwise it keeps its
                        // default.
                        if (cdtPorOs.DtaEncerramento != null)
                        {
                            dadosServicosRequisitados.Termino = cdtPorOs.DtaEncerramento;
                        }
                        dadosServicosRequisitados.Mecanico = cdtPorOs.Nome;
                        dadosServicosRequisitados.Secao = cdtPorOs.DesSecao;
                    }
                    else
                    {
                        // Without a CDT the line is shown as scheduled when scheduling data
                        // exists. If neither exists, situation, dates, mechanic and section keep
                        // their defaults.
                        var programacao = ofiProgramacaoOficinaModulo.RetornaDadosProgramacaoOficina(empresa, revenda, servicoOs.NroOS, servicoOs.NroLancamento);

                        if (programacao != null)
                        {
                            dadosServicosRequisitados.Situacao = "Agendado";
                            dadosServicosRequisitados.Agendado = programacao.DtaAgendamento;
                            dadosServicosRequisitados.Inicio = null;
                            dadosServicosRequisitados.Termino = null;
                            dadosServicosRequisitados.Mecanico = programacao.Nome;
                            dadosServicosRequisitados.Secao = programacao.DesSecao;
                        }
                    }

                    // TPR is the service quantity converted to double. Hours worked are the total
                    // HORA_REAL over every CDT of the launch, with 0 when there is none.
                    dadosServicosRequisitados.Tpr = servicoOs.Quantidade.ToDouble();

                    var horaCdt = RetornaHoraReal(empresa, revenda, servicoOs.NroOS, servicoOs.NroLancamento);

                    if (horaCdt.HasValue)
                    {
                        dadosServicosRequisitados.HorasTrabalhadas = horaCdt.Value;
                    }
                    else
                    {
                        dadosServicosRequisitados.HorasTrabalhadas = 0;
                    }

                    response.ServicosRequisitados.Add(dadosServicosRequisitados);

                }
            }
            else
            {
                // Used only when the order returned no service list. The services come from the
                // contact's scheduling, so every entry is marked as scheduled with no start or
                // end.
                var retProgramcoesContato = ofiProgramacaoOficinaModulo.RetornaDadosProgramacaoContato(empresa, revenda, contato);

                if (retProgramcoesContato != null)
                {
                    foreach (var programcao in retProgramcoesContato)
                    {
                        DadosServicosRequisitados dadosServicosRequisitados = new DadosServicosRequisitados();

                        // Expects both launch and solicitation numbers to have values.
                        // Nullable<T>.Value throws InvalidOperationException when they are null.
                        dadosServicosRequisitados.Lancamento = programcao.NroLancamento.Value;
                        dadosServicosRequisitados.Solicitacao = programcao.NroSolicitacao.Value;
                        dadosServicosRequisitados.Modelo = programcao.ModeloServico;

                        // Same labour-code composition as the order branch, but detail and
                        // additional come directly from the scheduling row, with no service
                        // lookup.
                        if (gerRevendaModulo.ObterMarca(empresa, revenda) == "GM")
                        {
                            dadosServicosRequisitados.MaodeObra = programcao.MaodeObra;

                            if (!string.IsNullOrEmpty(programcao.DetalhamentoEngenharia))
                            {
                                dadosServicosRequisitados.MaodeObra = dadosServicosRequisitados.MaodeObra + "-" + programcao.DetalhamentoEngenharia;
                            }

                            if (!string.IsNullOrEmpty(programcao.AdicionalServico))
                            {
                                dadosServicosRequisitados.MaodeObra = dadosServicosRequisitados.MaodeObra + "-" + programcao.AdicionalServico;
                            }
                        }
                        else
                        {
                            dadosServicosRequisitados.MaodeObra = programcao.MaodeObra;
                        }

                        dadosServicosRequisitados.Situacao = "Agendado";
                        dadosServicosRequisitados.Agendado = programcao.DtaAgendamento;
                        dadosServicosRequisitados.Inicio = null;
                        dadosServicosRequisitados.Termino = null;
                        // The quantity is first formatted with group separators and two decimals,
                        // and that text is then converted back to double.
                        dadosServicosRequisitados.Tpr = string.Format("{0:##,##0.00}", programcao.Quantidade).ToDouble();
                        dadosServicosRequisitados.Mecanico = programcao.Nome;
                        // Scheduling-based entries carry no section name.
                        dadosServicosRequisitados.Secao = "";

                        response.ServicosRequisitados.Add(dadosServicosRequisitados);
                    }
                }
            }

            // Solicitations are read by contact only, with a null filter and false as the last
            // argument, so they do not depend on which branch filled the service list.
            var ofiSolicitacoes = ofiSolicitacaoModulo.ObterListaOfiSolicitacao(empresa, revenda, contato, null, false);

            foreach (var solicitacao in ofiSolicitacoes)
            {
                DadosSolicitacoes dadosSolicitacoes = new DadosSolicitacoes();

                dadosSolicitacoes.NroSolicitacao = solicitacao.NroSolicitacao;
                dadosSolicitacoes.DescricaoSolicitacao = solicitacao.DesSolicitacao;
                dadosSolicitacoes.TipoSolicitacao = solicitacao.TipoServico;
                dadosSolicitacoes.TipoOS = solicitacao.TipoServicoOs;

                response.Solicitacoes.Add(dadosSolicitacoes);
            }

            return response;
        }

        /// <summary>
        /// Reads one CDT of an OS launch together with its section description. The mechanic name
        /// is found by matching mechanics through the CDT's section, not through the CDT's own
        /// mechanic column. Callers treat a null result as "no CDT".
        /// </summary>
        public DadosCDTPorOs RetornaDadosCDTPorOs(int empresa, int revenda, int nroOs, int nroLancamento)
        {
            return DbContext.Obter<DadosCDTPorOs>(@"SELECT CDT.SITUACAO Situacao,
                                                            CDT.DTA_INICIO DtaInicio,
                                                            CDT.DTA_ENCERRAMENTO DtaEncerramento,
                                                            SEC.DES_SECAO DesSecao,
                                                            MEC.NOME Nome
                                                       from OFI_CDT CDT,
                                                            OFI_SECAO SEC,
                                                            OFI_MECANICO MEC
                                                      where CDT.EMPRESA = :empresa
                                                        and CDT.REVENDA = :revenda
                                                        and CDT.NRO_OS = :nroOs
                                                        and CDT.NRO_LANCAMENTO = :nroLancamento
                                                        and SEC.EMPRESA = CDT.EMPRESA
                                                        and SEC.REVENDA = CDT.REVENDA
                                                        and SEC.SECAO_OFICINA = CDT.SECAO_OFICINA
                                                        and MEC.EMPRESA = SEC.EMPRESA
                                                        and MEC.REVENDA = SEC.REVENDA
                                                        and MEC.SECAO_OFICINA = SEC.SECAO_OFICINA",
                                                        new { empresa, revenda, nroOs, nroLancamento });

        }

        /// <summary>
        /// Totals HORA_REAL over every CDT of the launch, across all mechanics and situations,
        /// unlike the progress view, which counts only closed records per mechanic. It returns null
        /// when the launch has no CDT.
        /// </summary>
        public double? RetornaHoraReal(int empresa, int revenda, int nroOs, int nroLancamento)
        {
            return DbContext.ObterScalar<double?>(@"SELECT sum(HORA_REAL)
                                                      from OFI_CDT
                                                     where EMPRESA = :empresa
                                                       and REVENDA = :revenda
                                                       and NRO_OS = :nroOs
                                                       and NRO_LANCAMENTO = :nroLancamento",
                                                       new { empresa, revenda, nroOs, nroLancamento });

        }

        /// <summary>
        /// Filters by SERVICO instead of launch and reads HORA_REAL as a string.
        /// </summary>
        public string RetornaHoraCDT(int empresa, int revenda, int nroOs, int servico)
        {
            return DbContext.Obter<string>(@"select CDT.HORA_REAL
                                                       from OFI_CDT CDT
                                                      where EMPRESA = :empresa
                                                        and REVENDA = :revenda
                                                        and NRO_OS = :nroOs
                                                        and SERVICO = :servico",
                                                        new { empresa, revenda, nroOs, servico });
        }

        /// <summary>
        /// A non-zero sequencia is returned as given. Zero asks for a computed value: the number of
        /// CDTs of the mechanic with exactly this start, where 0 becomes 1. For example, counts of
        /// 0, 1 and 3 give 1, 1 and 3. The count runs inside the given transaction when one is
        /// passed.
        /// </summary>
        private int RetornaSequencia(int empresa, int revenda, int mecanico, DateTime dtaInicio, int sequencia, IDbTransaction transaction = null)
        {
            var sequenciaRetorno = sequencia;

            if (sequencia == 0)
            {
                sequenciaRetorno = DbContext.ObterScalar<int>(@"Select count(*) SEQUENCIA 
                                                               from OFI_CDT
                                                              where EMPRESA = :empresa
                                                                and REVENDA = :revenda
                                                                and MECANICO = :mecanico
                                                                and DTA_INICIO = :dtaInicio", new { empresa, revenda, mecanico, dtaInicio }, transaction);
                if (sequenciaRetorno == 0)
                {
                    sequenciaRetorno++;
                }
            }

            return sequenciaRetorno;
        }


        /// <summary>
        /// Finds a mechanic CDT whose end lies after horaInicial and at or before horaFinal. The "=
        /// or &lt;" pair in the SQL means less than or equal, so the window is open at the start
        /// and closed at the end.
        /// </summary>
        public DatasCdt RetornaDatasCDT(int empresa, int revenda, int mecanico, DateTime horaInicial, DateTime horaFinal)
        {
            return DbContext.Obter<DatasCdt>(@"Select DTA_INICIO DtaInicio,
                                                       DTA_ENCERRAMENTO DtaEncerramento
                                                  from OFI_CDT
                                                 where EMPRESA = :empresa
                                                   and REVENDA = :revenda
                                                   and MECANICO = :mecanico
                                                   and ((DTA_ENCERRAMENTO > :horaInicial)
                                                   and ((DTA_ENCERRAMENTO = :horaFinal)
                                                    or (DTA_ENCERRAMENTO < :horaFinal)))", new { empresa, revenda, mecanico, horaInicial, horaFinal });
        }

        /// <summary>
        /// Chooses the mechanic's Saturday or weekday schedule. The choice depends on DiaDaSemana
        /// returning exactly the text "Sábado", and any other text selects the weekday schedule.
        /// </summary>
        public HorarioMecanicoCdt RetornaHorarioMecanicoCdt(int empresa, int revenda, int mecanico, DateTime dtaInicio)
        {
            OfiMecanicoModulo ofiMecanicoModulo = new OfiMecanicoModulo();

            if (dtaInicio.DiaDaSemana() == "Sábado")
            {
                return ofiMecanicoModulo.RetornaHorariosMecanicoParaCdt(empresa, revenda, mecanico, true);
            }
            else
            {
                return ofiMecanicoModulo.RetornaHorariosMecanicoParaCdt(empresa, revenda, mecanico, false);
            }
        }

        /// <summary>
        /// Copies the four end times and moves each present one onto the date of dtaInicio, keeping
        /// its time of day. For example, a stored end of 12:00 becomes 12:00 on the day of
        /// dtaInicio. Null values stay null.
        /// </summary>
        private RetornaFinaisIntervalos RetornaFinaisIntervalosMontados(HorarioMecanicoCdt request, DateTime dtaInicio)
        {
            RetornaFinaisIntervalos retornoFinal = new RetornaFinaisIntervalos();

            retornoFinal.FinalTurno1 = request.FinalTurno1;
            retornoFinal.FinalTurno2 = request.FinalTurno2;
            retornoFinal.FinalIntervalo1 = request.FinalIntervalo1;
            retornoFinal.FinalIntervalo2 = request.FinalIntervalo2;

            if (request.FinalTurno1.HasValue)
            {
                retornoFinal.FinalTurno1 = dtaInicio.Date + request.FinalTurno1.Value.TimeOfDay;
            }

            if (request.FinalTurno2.HasValue)
            {
                retornoFinal.FinalTurno2 = dtaInicio.Date + request.FinalTurno2.Value.TimeOfDay;
            }

            if (request.FinalIntervalo1.HasValue)
            {
                retornoFinal.FinalIntervalo1 = dtaInicio.Date + request.FinalIntervalo1.Value.TimeOfDay;
            }

            if (request.FinalIntervalo2.HasValue)
            {
                retornoFinal.FinalIntervalo2 = dtaInicio.Date + request.FinalIntervalo2.Value.TimeOfDay;
            }

            return retornoFinal;
        }

        /// <summary>
        /// Mirror of the end-time helper for the four start times: each present start keeps its
        /// time of day on dtaInicio's date, and a null stays null.
        /// </summary>
        private RetornaInicioIntervalos RetornaInicioIntervalosMontados(HorarioMecanicoCdt request, DateTime dtaInicio)
        {
            RetornaInicioIntervalos retornoInicio = new RetornaInicioIntervalos();

            retornoInicio.InicioTurno1 = request.InicioTurno1;
            retornoInicio.InicioTurno2 = request.InicioTurno2;
            retornoInicio.InicioIntervalo1 = request.InicioIntervalo1;
            retornoInicio.InicioIntervalo2 = request.InicioIntervalo2;

            if (request.InicioTurno1.HasValue)
            {
                retornoInicio.InicioTurno1 = dtaInicio.Date + request.InicioTurno1.Value.TimeOfDay;
            }

            if (request.InicioTurno2.HasValue)
            {
                retornoInicio.InicioTurno2 = dtaInicio.Date + request.InicioTurno2.Value.TimeOfDay;
            }

            if (request.InicioIntervalo1.HasValue)
            {
                retornoInicio.InicioIntervalo1 = dtaInicio.Date + request.InicioIntervalo1.Value.TimeOfDay;
            }

            if (request.InicioIntervalo2.HasValue)
            {
                retornoInicio.InicioIntervalo2 = dtaInicio.Date + request.InicioIntervalo2.Value.TimeOfDay;
            }

            return retornoInicio;
        }

        /// <summary>
        /// Combines both helpers so all eight turn and interval bounds sit on dtaInicio's day. The
        /// result is written back into the object referenced by request. A null request is returned
        /// as null.
        /// </summary>
        private HorarioMecanicoCdt RetornaIntervalosMontados(HorarioMecanicoCdt request, DateTime dtaInicio)
        {
            var horarioMecanicoCdt = request;

            if (request != null)
            {
                var retornoInicio = RetornaInicioIntervalosMontados(request, dtaInicio);
                var retornoFinal = RetornaFinaisIntervalosMontados(request, dtaInicio);

                horarioMecanicoCdt.InicioTurno1 = retornoInicio.InicioTurno1;
                horarioMecanicoCdt.InicioTurno2 = retornoInicio.InicioTurno2;
                horarioMecanicoCdt.InicioIntervalo1 = retornoInicio.InicioIntervalo1;
                horarioMecanicoCdt.InicioIntervalo2 = retornoInicio.InicioIntervalo2;
                horarioMecanicoCdt.FinalTurno1 = retornoFinal.FinalTurno1;
                horarioMecanicoCdt.FinalTurno2 = retornoFinal.FinalTurno2;
                horarioMecanicoCdt.FinalIntervalo1 = retornoFinal.FinalIntervalo1;
                horarioMecanicoCdt.FinalIntervalo2 = retornoFinal.FinalIntervalo2;
            }

            return horarioMecanicoCdt;
        }

        /// <summary>
        /// Maps CDT parameters to the validation settings. Only "S" in FecharServicoLanche turns on
        /// closing services at the lunch break, and any other value, including null, leaves it off.
        /// </summary>
        private ValidacoesParametroCdt ValidacoesParametroCdt(OfiParametroCDTModel request)
        {
            ValidacoesParametroCdt validacoesCdt = new ValidacoesParametroCdt();

            if (request != null)
            {
                validacoesCdt.ServicoImprodutivo = request.TipoServico;
                validacoesCdt.SituacaoFechamentoCdt = request.SituacaoUltimoCDT;
                validacoesCdt.AtualizaServCdt = request.AtualizarServicoPeloCDT;
                validacoesCdt.DtaUltimoCDT = request.DataUltimoCDT;

                if (request.FecharServicoLanche == "S")
                {
                    validacoesCdt.EncerrarServicoHoraLanche = true;
                }
                else
                {
                    validacoesCdt.EncerrarServicoHoraLanche = false;
                }
            }
            else
            {
                validacoesCdt.ServicoImprodutivo = "";
                validacoesCdt.SituacaoFechamentoCdt = "";
                validacoesCdt.AtualizaServCdt = "";
                validacoesCdt.DtaUltimoCDT = null;
                validacoesCdt.EncerrarServicoHoraLanche = false;
            }

            return validacoesCdt;
        }
        #endregion
    }
}
