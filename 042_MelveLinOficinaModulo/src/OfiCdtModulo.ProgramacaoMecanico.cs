/*
 * Closes a mechanic's in-progress and posted services at the end of a CDT and updates the workshop
 * schedule to match, passing dados.transaction to every database call. EncerrarServicos is the
 * entry point. It stops on a pending automatic close, then calls VerificaHorarioMecanico, which
 * loads the mechanic's hour type and shift times and lets ValidaTipoHoraMecanico decide whether to
 * go on. It then marks each scheduled entry 'E', or 'P' when the service is kept open. When the
 * agenda-adjust parameter is on and the open service has an appointment, it instead hands the
 * service list to AjustaHorariosMecanico, which sums appointment durations and passes them to the
 * schedule-adjust overload. All three methods share one EncerramentoCdtContexto passed by ref.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Oficina.CDT;
using MelveLin.DTO.Results.Oficina.ProgramacaoOficina;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulo;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Transactions;

namespace MelveLin.Oficina.Modulo
{
    public partial class OfiCdtModulo : BaseModulo
    {
        /// <summary>
        /// Reads request, servicoAberto and marca from dados. When VerificaHorarioMecanico returns
        /// false, no schedule status is written at all.
        /// </summary>
        private void EncerrarServicos(ref EncerramentoCdtContexto dados)
        {
            // One schedule module instance serves every status update below, and each of those
            // calls receives dados.transaction.
            var ofiProgramacaoOficinaModulo = new OfiProgramacaoOficinaModulo(DbContext);

            // Encerramento automatico está pendente
            var situacao = SituacaoUltimoCdt(dados.request.Empresa, dados.request.Revenda,
                                             dados.request.Usuario, dados.Mecanico, dados.dataProcessamento, dados.transaction);
            // Only status 3 stops the close, and any other value carries on. The 412 is thrown
            // before any schedule row is touched.
            if (situacao == 3)
            {
                throw new BeltaroException("O processo de encerramento automático ainda não foi executado.", statusCode: 412);
            }

            // A null AjustarHorAgendaMec counts as 'N'. This branch needs the parameter on and an
            // appointment on the open service. Only the else branch below also handles
            // ServicosLancados.
            if ((dados.request.ParametroCdt.AjustarHorAgendaMec ?? 'N') != 'N' && dados.servicoAberto.DtaAgendamento != null)
            {
                if (VerificaHorarioMecanico(ref dados))
                {
                    if (dados.request.ServicosEmAndamento.IsAny())
                    {
                        if (dados.servicoAberto.DtaAgendamento != null)
                        {
                            // Verifica se a hora da DtaParada é maior que 12H da Dta Inicio CDT
                            var horasTrabalhadas = (dados.servicoAberto.DtaAgendamento.GetValueOrDefault(DateTime.FromOADate(0))).HoursBetween((dados.request.DataInicioCdt.GetValueOrDefault(DateTime.FromOADate(0))).Date + dados.request.HoraFinal.TimeOfDay);
                            if (horasTrabalhadas < 12)
                            {
                                // Under 12 hours, the whole in-progress list is handed over once
                                // with alteraStatus true, and no per-service status is written on
                                // this path.
                                AjustaHorariosMecanico(dados.request.ServicosEmAndamento.Cast<BaseServicoModel>().ToList(), true, ref dados);
                            }
                            else
                            {
                                foreach (var serv in dados.request.ServicosEmAndamento)
                                {
                                    // Services with no appointment or with the FromOADate(0)
                                    // sentinel are skipped. Unlike the else branch, they get no
                                    // keep-open call here.
                                    if (serv.DtaAgendamento != null && serv.DtaAgendamento != DateTime.FromOADate(0))
                                    {
                                        // 'E' is the default. It becomes 'P' only when the service
                                        // has ManterAberto 'S' and the brand is not the excluded
                                        // code.
                                        var situacaoAgenda = 'E';
                                        if (serv.ManterAberto == 'S' && dados.marca.Marca != "TOYO")
                                        {
                                            // Verficia regra de agendamento
                                            if (dados.marca.Marca == "RENNOTIA" && dados.marca.TipoMarca == "C")
                                            {
                                                // For the "RENNOTIA" brand with type "C", the mechanic's
                                                // later appointments are shifted once per kept-open
                                                // job, each time over the whole running list.
                                                AjustaHorariosMecanico(dados.request.ServicosEmAndamento.Cast<BaseServicoModel>().ToList(), false, ref dados);
                                            }
                                            situacaoAgenda = 'P';
                                        }
                                        // Like the matching call in the else branch, this call
                                        // passes the transaction.
                                        ofiProgramacaoOficinaModulo.AtualizaSituacaoProgramacaoOficina
                                                (serv.Empresa, serv.Revenda,
                                                serv.Mecanico, serv.DtaAgendamento,
                                                situacaoAgenda, dados.transaction);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // Runs when the adjust parameter is off or the open service has no appointment
                // date, and it handles both in-progress and posted services.
                if (VerificaHorarioMecanico(ref dados))
                {
                    if (dados.request.ServicosEmAndamento.IsAny())
                    {
                        // Verificar se há algum outro serviço em andamento
                        foreach (var serv in dados.request.ServicosEmAndamento)
                        {
                            // An entry with a real appointment has its status set by mechanic and
                            // appointment date, while an entry without one can only be flagged as
                            // kept open.
                            if (serv.DtaAgendamento != null && serv.DtaAgendamento != DateTime.FromOADate(0))
                            {
                                var situacaoAgenda = 'E';
                                // The same 'E'/'P' rule as in the adjust branch applies here.
                                if (serv.ManterAberto == 'S' && dados.marca.Marca != "TOYO")
                                {
                                    // Verficia regra de agendamento
                                    if (dados.marca.Marca == "RENNOTIA" && dados.marca.TipoMarca == "C")
                                    {
                                        AjustaHorariosMecanico(dados.request.ServicosEmAndamento.Cast<BaseServicoModel>().ToList(), false, ref dados);
                                    }
                                    situacaoAgenda = 'P';
                                }
                                ofiProgramacaoOficinaModulo.AtualizaSituacaoProgramacaoOficina
                                        (serv.Empresa, serv.Revenda,
                                        serv.Mecanico, serv.DtaAgendamento,
                                        situacaoAgenda, dados.transaction);
                            }
                            else
                            {
                                // Incluir se foi marcado para manter aberto
                                if (serv.ManterAberto == 'S' && dados.marca.Marca != "TOYO")
                                    ofiProgramacaoOficinaModulo.MantemAbertoSituacaoProgramacaoOficina(
                                        serv.Empresa, serv.Revenda, serv.Mecanico, serv.NroOs,
                                        serv.NroLancamentoSol, dados.dataProcessamento, dados.transaction
                                    );
                            }
                        }
                    }

                    // Outros serviços Lançados na OS
                    if (dados.request.ServicosLancados.IsAny())
                    {
                        foreach (var serv in dados.request.ServicosLancados)
                        {
                            // Only posted services flagged Encerrar 'S' are touched, and the rest
                            // keep their schedule state.
                            if (serv.Encerrar == 'S')
                            {
                                var situacaoAgenda = 'E';
                                if (serv.ManterAberto == 'S' && dados.marca.Marca != "TOYO")
                                {
                                    // Verficia regra de agendamento
                                    if (dados.marca.Marca == "RENNOTIA" && dados.marca.TipoMarca == "C")
                                    {
                                        // Here the adjustment runs over the posted list rather
                                        // than the in-progress list. Every item in it must carry
                                        // DtaAgendamento and DtaEncerramento for
                                        // AjustaHorariosMecanico.
                                        AjustaHorariosMecanico(dados.request.ServicosLancados.Cast<BaseServicoModel>().ToList(), false, ref dados);
                                    }
                                    situacaoAgenda = 'P';
                                }
                                // This overload matches by OS, contact, request number and
                                // MaoDeObra rather than by appointment date.
                                ofiProgramacaoOficinaModulo.AtualizaSituacaoProgramacaoOficina(new AtualizaSituacaoProgramacaoOficinaContatoModel
                                {
                                    Empresa = serv.Empresa,
                                    Revenda = serv.Revenda,
                                    Mecanico = serv.Mecanico,
                                    NroOs = serv.NroOs,
                                    Contato = serv.Contato,
                                    NroSolicitacao = serv.NroSolicitacao,
                                    MaoDeObra = serv.MaodeObra,
                                    Situacao = situacaoAgenda
                                }, dados.transaction);
                            }
                        }
                    }
                }
            }

        }
        /// <summary>
        /// Needs a non-empty list, since index 0 is read unguarded. Every item's DtaAgendamento and
        /// DtaEncerramento are read with .Value, so a null throws InvalidOperationException.
        /// </summary>
        private void AjustaHorariosMecanico(List<BaseServicoModel> servicosLista, bool alteraStatus, ref EncerramentoCdtContexto dados)
        {
            var ofiProgramacaoOficinaModulo = new OfiProgramacaoOficinaModulo(DbContext);
            // Pegar a primeira posição e ver se precisa alterar a data, setar Aberto A alguns servicos que tiver S, tudo na Programacao.
            var servico = servicosLista[0];

            var mntProgramacaoMecanicoModulo = new MntProgramacaoMecanicoModulo(DbContext);
            // duracaoReduzida spans from the first service's appointment to the CDT start date at
            // HoraFinal, computed against the first service's mechanic.
            TimeSpan duracaoReduzida = mntProgramacaoMecanicoModulo.CalculaDuracaoAgendamento(servico.DtaAgendamento.Value, dados.request.DataInicioCdt.GetValueOrDefault(DateTime.FromOADate(0)).Date + dados.request.HoraFinal.TimeOfDay, false,
                dados.request.Empresa, dados.request.Revenda, servico.Mecanico.GetValueOrDefault(0), dados.transaction);

            // Calcula a duracao total dos agendamentos dos servicos Finalizados
            int auxContador = 0;
            // Running sum of minutes over all services in the list.
            double duracaoTotal = 0;
            DateTime[] horarios = Array.Empty<DateTime>();
            bool[] situacao = Array.Empty<bool>();

            // Builds two parallel arrays in which index i describes item i: its appointment time
            // and whether it is kept open. For example, three services with only the second set to
            // ManterAberto 'S' give situacao = [false, true, false].
            foreach (var serv in servicosLista)
            {
                auxContador = auxContador + 1;
                // Each pass grows both arrays by one, so after n items both have length n and stay
                // aligned with the list.
                Array.Resize(ref horarios, auxContador);
                Array.Resize(ref situacao, auxContador);

                // Adds each service's appointment-to-close span in minutes. For example, spans of
                // 30 and 45 minutes give duracaoTotal 75.
                duracaoTotal = duracaoTotal +
                    mntProgramacaoMecanicoModulo.CalculaDuracaoAgendamento(serv.DtaAgendamento.Value, serv.DtaEncerramento.Value, false,
                                                                           dados.request.Empresa, dados.request.Revenda, serv.Mecanico.GetValueOrDefault(0), dados.transaction).TotalMinutes;
                horarios[auxContador - 1] = serv.DtaAgendamento.GetValueOrDefault(DateTime.FromOADate(0));
                situacao[auxContador - 1] = serv.ManterAberto == 'S';
            }

            // The first appointment becomes DtHoraOriginal, and the reduced and total durations
            // both go over in minutes, with sign '+' and zero extra minutes.
            AjustaHorariosMecanico(new AjustaHorariosMecanicoModel
            {
                Sinal = "+",
                Minutos = 0,
                DtHoraOriginal = horarios[0],
                Empresa = dados.request.Empresa,
                Revenda = dados.request.Revenda,
                Mecanico = servico.Mecanico.GetValueOrDefault(0),
                ListaHorarios = horarios,
                ListaSituacaoAberto = situacao,
                DuracaoReduzida = Convert.ToDouble(duracaoReduzida.TotalMinutes),
                DuracaoTotal = duracaoTotal
            }, dados.transaction);

            // Only the under-12-hours path asks for this. For "RENNOTIA" type "C" the open launch is
            // closed as 'E', then the previous schedule at the first job's date is deleted, in
            // that order and in the same transaction.
            if (alteraStatus)
            {
                // Verficia regra de agendamento
                if (dados.marca.Marca == "RENNOTIA" && dados.marca.TipoMarca == "C")
                {
                    // Keys by the open service's OS, request and launch numbers, but takes
                    // company, branch and mechanic from the first listed service.
                    ofiProgramacaoOficinaModulo.AtualizaSituacaoProgramacaoOficina(new AtualizaSituacaoProgramacaoOficinaLancamentoModel
                    {
                        Empresa = servico.Empresa,
                        Revenda = servico.Revenda,
                        Mecanico = servico.Mecanico,
                        NroOs = dados.servicoAberto.NroOs,
                        NroSolicitacao = dados.servicoAberto.NroSolicitacao,
                        NroLancamento = dados.servicoAberto.NroLancamentoSol,
                        Situacao = 'E'
                    }, dados.transaction);

                    // DEletar a programação anterior
                    ofiProgramacaoOficinaModulo.DeletaProgramacaoAnterior(
                        new DeletaProgramacaoAnteriorRequest
                        {
                            Empresa = servico.Empresa,
                            Revenda = servico.Revenda,
                            Mecanico = servico.Mecanico,
                            NroOs = dados.servicoAberto.NroOs,
                            NroSolicitacao = dados.servicoAberto.NroSolicitacao,
                            NroLancamento = dados.servicoAberto.NroLancamentoSol,
                            DtaAgendamento = servico.DtaAgendamento
                        }, dados.transaction);
                }

            }
        }
        /// <summary>
        /// Returns whatever ValidaTipoHoraMecanico decides from the hour type and the shift times
        /// gathered here, and EncerrarServicos goes on only when it is true.
        /// </summary>
        private bool VerificaHorarioMecanico(ref EncerramentoCdtContexto dados)
        {
            HorarioTurnoContexto horario = default;
            var ofiTipoServicoModulo = new OfiTipoServicoModulo(DbContext);

            // Verifica o mecânico posicionado e se ele possui hora extendida
            horario.comando = @"Select TIPO_HORA from OFI_CDT
                       where EMPRESA = :Empresa
                         and REVENDA = :Revenda
                         and MECANICO = :Mecanico
                         and DTA_INICIO = :DtaInicioServico
                         and SEQUENCIA = 1 
                         and SITUACAO = 'A' ";
            // Matches the CDT row by the open service's mechanic and its start date.
            var tipohoras = DbContext.ExecuteScalar<string>(horario.comando, new
            {
                dados.request.Empresa,
                dados.request.Revenda,
                Mecanico = dados.servicoAberto.Mecanico,
                DtaInicioServico = dados.servicoAberto.DtaInicioServico
            }, transaction: dados.transaction);
            // When no row is found or the value is empty, the hour type falls back to 'N'.
            if (string.IsNullOrEmpty(tipohoras))
            {
                tipohoras = "N";
            }

            // Precisamos do dado de duração do Tipo de serviço Selecionado para ajustar os horários do Mecânico posicionado
            horario.tipoServico = ofiTipoServicoModulo.RetornaTipoServicoSelecionado(dados.request.Empresa,
                                                                                     dados.request.Revenda,
                                                                                     dados.servicoAberto.TipoServico,
                                                                                     dados.transaction);
            // All eight shift and break times start at the FromOADate(0) sentinel, so any slot the
            // schedule lacks stays marked as empty.
            horario.horaIniTurno1 = DateTime.FromOADate(0);
            horario.horaFimTurno1 = DateTime.FromOADate(0);
            horario.horaIniTurno2 = DateTime.FromOADate(0);
            horario.horaFimTurno2 = DateTime.FromOADate(0);
            horario.horaIniIntervalo1 = DateTime.FromOADate(0);
            horario.horaFimIntervalo1 = DateTime.FromOADate(0);
            horario.horaIniIntervalo2 = DateTime.FromOADate(0);
            horario.horaFimIntervalo2 = DateTime.FromOADate(0);

            var ofiMecanicoModulo = new OfiMecanicoModulo(DbContext);
            // The mechanic record decides which workshop schedule number applies.
            var obterOfiMecanico = ofiMecanicoModulo.ObterOfiMecanico(dados.request.Empresa, dados.request.Revenda, dados.request.CodigoMecanico.GetValueOrDefault(0), dados.transaction);
            int auxHorarioOficina = obterOfiMecanico.HorarioOficina;

            // When the CDT starts on a Saturday and HorarioOficinaSabado is set, that schedule
            // replaces the weekday one.
            if (obterOfiMecanico.HorarioOficinaSabado != null)
                if (dados.request.DataInicioCdt.GetValueOrDefault(DateTime.FromOADate(0)).DayOfWeek == DayOfWeek.Saturday)
                    auxHorarioOficina = obterOfiMecanico.HorarioOficinaSabado.GetValueOrDefault(0);

            var ofiHorariosMecanico = new OfiHorarioMecanicoModulo(DbContext).GetOfiHorarioMecanico(dados.request.Empresa,
                            dados.request.Revenda, auxHorarioOficina, dados.transaction);
            // When no schedule is found, every time stays at the sentinel.
            if (ofiHorariosMecanico != null)
            {
                // Turn times treat the sentinel as empty, while break times treat null as empty.
                // Each time that is set keeps only its time of day, added to dataProcessamento.
                // For example, a 08:00 turn start becomes 08:00 on the processing day when
                // dataProcessamento is at midnight.
                if (ofiHorariosMecanico.inicioTurno1 != DateTime.FromOADate(0))
                {
                    horario.horaIniTurno1 = dados.dataProcessamento + ofiHorariosMecanico.inicioTurno1.TimeOfDay;
                }

                if (ofiHorariosMecanico.finalTurno1 != DateTime.FromOADate(0))
                {
                    horario.horaFimTurno1 = dados.dataProcessamento + ofiHorariosMecanico.finalTurno1.TimeOfDay;
                }

                if (ofiHorariosMecanico.inicioTurno2 != DateTime.FromOADate(0))
                {
                    horario.horaIniTurno2 = dados.dataProcessamento + ofiHorariosMecanico.inicioTurno2.TimeOfDay;
                }

                if (ofiHorariosMecanico.finalTurno2 != DateTime.FromOADate(0))
                {
                    horario.horaFimTurno2 = dados.dataProcessamento + ofiHorariosMecanico.finalTurno2.TimeOfDay;
                }

                if (ofiHorariosMecanico.inicioIntervalo1 != null)
                {
                    horario.horaIniIntervalo1 = dados.dataProcessamento + ofiHorariosMecanico.inicioIntervalo1.Value.TimeOfDay;
                }

                if (ofiHorariosMecanico.finalIntervalo1 != null)
                {
                    horario.horaFimIntervalo1 = dados.dataProcessamento + ofiHorariosMecanico.finalIntervalo1.Value.TimeOfDay;
                }

                if (ofiHorariosMecanico.inicioIntervalo2 != null)
                {
                    horario.horaIniIntervalo2 = dados.dataProcessamento + ofiHorariosMecanico.inicioIntervalo2.Value.TimeOfDay;
                }

                if (ofiHorariosMecanico.finalIntervalo2 != null)
                {
                    horario.horaFimIntervalo2 = dados.dataProcessamento + ofiHorariosMecanico.finalIntervalo2.Value.TimeOfDay;
                }
            }

            // horario goes by ref, so ValidaTipoHoraMecanico sees every time set above along with
            // the hour type.
            return ValidaTipoHoraMecanico(tipohoras, ref dados, ref horario);
        }
    }
}
