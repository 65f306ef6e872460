/*
 * Builds the test-drive availability schedule for one empresa/revenda and posts it as JSON to the
 * homologation or production endpoint chosen in the parameters. EnviarAgendaTestDriveTd003 drives
 * the path: BuscaDadosAgendaTestDrive lists test-drive chassis and walks each day, reading
 * existing bookings and reception hours, and GerarSlotAgenda turns them into free start times.
 * Transmitir then sends and logs the result, and AtualizarUltimoEnvio stamps the send time.
 * EnviarAgendaTestDrive builds the same schedule without sending it. Failures are logged through
 * the factory module or SisLogSingleton rather than rethrown, so callers get a JSON status string
 * or a possibly partial schedule.
 */
using MelveLin.DTO.Models.Fabrica;
using MelveLin.DTO.Models.Fabrica.Drabetix;
using MelveLin.DTO.Models.SisLog;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Geral.Modulos.Fabricas;
using MelveLin.Infra.Modulos;
using MelveLin.SisLog.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace MelveLin.Fabrica.Drabetix.Modulo
{
    public class NisAgendamentoTestDriveModulo : BaseModulo
    {
        /// <summary>
        /// Serializer settings for the outgoing body; DateTime values are written in UTC with the
        /// given format.
        /// </summary>
        private readonly JsonSerializerSettings settingsJson;
        private readonly GerFabricasModulo _fabrica;
        private readonly GerCalendario _gerCalendario;

        public NisAgendamentoTestDriveModulo()
        {
            _gerCalendario = new GerCalendario();
            _fabrica = new GerFabricasModulo();
            settingsJson = new JsonSerializerSettings
            {
                DateFormatString = "yyyy-MM-ddTHH:mm:ssZ",
                DateTimeZoneHandling = DateTimeZoneHandling.Utc
            };
        }

        /// <summary>
        /// Returns every NisParametrosTestDrive row from NisParametroModulo; EnviarAgendaTestDrive
        /// filters this list by empresa and revenda.
        /// </summary>
        public List<NisParametrosTestDriveModel> ObterListaParametros()
        {
            var parametrosDaFabrica = new NisParametroModulo().ObterNisParametrosTestDrive();
            return parametrosDaFabrica;
        }

        /// <summary>
        /// Returns a hand-built JSON string holding the response status description, with the raw
        /// response content inserted unquoted as the Retorno value.
        /// </summary>
        public string EnviarAgendaTestDriveTd003(NisParametrosTestDriveModel nisParametros)
        {
            IRestResponse? response = null;
            try
            {
                var agendaTestDrive = BuscaDadosAgendaTestDrive(nisParametros);
                response = Transmitir(nisParametros, agendaTestDrive);
                // Runs after Transmitir returns, whatever HTTP status the endpoint gave.
                AtualizarUltimoEnvio(nisParametros);
                return "{ \"StatusDescription\": \"" + response.StatusDescription + "\",  \"Retorno\" : " + response.Content + "}";
            }
            catch (Exception er)
            {
                _fabrica.GravarLogErro(new SisLogBaseModel
                {
                    Empresa = nisParametros.Empresa,
                    Revenda = nisParametros.Revenda,
                    Operacao = (int)EnumListaOperacoesIntegracaoDrabetix.AgendaTesteDrive,
                    Descricao = $"Transmitir Agenda Teste Driver - {er.RetornaMensagemDeErro()} - Response: {response} - hostname: {Dns.GetHostName()}",
                    Processo = EnumListaProcessos.IntegracaoDrabetix,
                }, er);

                // response may still be null here, so the null-conditional reads leave the status
                // and Retorno parts empty, while the exception message is placed inside quotes.
                return "{ \"StatusDescription\": \"" + response?.StatusDescription + "\", \"erro\" : \"" + er.Message + "\",  \"Retorno\" : " + response?.Content + "}";
            }
        }

        private IRestResponse Transmitir(NisParametrosTestDriveModel nisParametros, NisTD003AgendaTesteDriveModel agendaTesteDrive)
        {
            IRestResponse response = null;
            try
            {
                var urlEnvioAgenda = string.Empty;
                // AmbienteTestDrive 1 selects the homologation URL; any other value, including 0,
                // selects production.
                if (nisParametros.AmbienteTestDrive == 1)
                {
                    urlEnvioAgenda = nisParametros.UrlHomologacaoTestDrive!;
                }
                else
                {
                    urlEnvioAgenda = nisParametros.UrlProducaoTestDrive!;
                }

                var json = JsonConvert.SerializeObject(agendaTesteDrive, settingsJson);

                // Basic credentials: the user and the decrypted password joined by a colon,
                // encoded with Encoding.Default and then Base64.
                var token = Convert.ToBase64String(System.Text.Encoding.Default.GetBytes(nisParametros.UsuarioTestDrive + ":" + nisParametros.SenhaTestDrive!.DeCript()));

                var header = new Dictionary<string, string> {
                    { "Authorization", "Basic " + token },
                    { "Content-Type", "application/json; charset=utf-8" },
                    { "Cookie", "CookieConsentPolicy=0:1; LSKey-c$CookieConsentPolicy=0:1" }
                };

                // Both the request and the log below use the base URL with the td003 path
                // appended.
                response = _fabrica.Trasmitir(new TrasmitirModel
                {
                    URL = urlEnvioAgenda + "/p_ws_td003_vehicle_availability",
                    VerboHTTP = Method.POST,
                    Headers = header,
                    Parametros = null,
                    JsonBody = json
                });

                // The log records the JSON body, the token and the response together for the same
                // endpoint.
                _fabrica.RegistrarLog(new GerFabricaModel
                {
                    Empresa = nisParametros.Empresa,
                    EndPoint = urlEnvioAgenda + "/p_ws_td003_vehicle_availability",
                    JsonBody = json,
                    Token = token,
                    Response = response,
                    Revenda = nisParametros.Revenda,
                    SisLogModel = new SisLogBaseModel
                    {
                        Empresa = nisParametros.Empresa,
                        Revenda = nisParametros.Revenda,
                        Operacao = (int)EnumListaOperacoesIntegracaoDrabetix.AgendaTesteDrive,
                        Descricao = $"Transmitir Agenda Teste Driver - Response: {response} - hostname: {Dns.GetHostName()}",
                        Processo = EnumListaProcessos.IntegracaoDrabetix
                    },
                });
            }
            catch (Exception z)
            {
                // Errors here are logged and not rethrown; response stays null if the call itself
                // failed, and that null is what is returned.
                _fabrica.GravarLogErro(new SisLogBaseModel
                {
                    Empresa = nisParametros.Empresa,
                    Revenda = nisParametros.Revenda,
                    Operacao = (int)EnumListaOperacoesIntegracaoDrabetix.AgendaTesteDrive,
                    Descricao = $"Falha ao transmitir Agenda Teste Driver - {z.RetornaMensagemDeErro()} - Response: {response} - hostname: {Dns.GetHostName()}",
                    Processo = EnumListaProcessos.IntegracaoDrabetix
                }, z);
            }

            return response!;
        }

        private NisTD003AgendaTesteDriveModel BuscaDadosAgendaTestDrive(NisParametrosTestDriveModel nisParametros)
        {
            // Bir is the fixed prefix 076 followed by NumeroDn; VehicleAvailability starts empty
            // and only receives vehicles that end with at least one day of slots.
            var agendaTesteDrive = new NisTD003AgendaTesteDriveModel
            {
                Bir = "076" + nisParametros.NumeroDn,
                VehicleAvailability = new List<VehicleAvailabilityModel>()
            };

            // Any exception stops the loop and is logged; vehicles already added are still
            // returned.
            try
            {
                var veiculosDeTestDrive = GetVeiculosDeTestDrive(nisParametros);
                var chassiveiculosDeTestDrive = veiculosDeTestDrive.Select(x => x.Chassi).ToList();
                foreach (var chassi in chassiveiculosDeTestDrive)
                {
                    var vehicleAvailability = new VehicleAvailabilityModel
                    {
                        Vin = chassi,
                        Schedule = new List<ScheduleModel>(),
                    };

                    // Day 0 is today from DateTime.Now, so NumeroDiasTestDrive 3 covers today and
                    // the next two days; zero or a negative value gives no days.
                    for (int i = 0; i < nisParametros.NumeroDiasTestDrive; i++)
                    {
                        var date = DateTime.Now.AddDays(i);
                        var dataFormatada = date.ToString("yyyy-MM-dd");

                        // Only Sundays are checked against the calendar, and they are skipped when
                        // VerificaDiaUtil returns 0; every other weekday, Saturday included, is
                        // always processed.
                        if (date.DayOfWeek == DayOfWeek.Sunday && _gerCalendario.VerificaDiaUtil(nisParametros.Empresa, nisParametros.Revenda, date) == 0)
                            continue;

                        // Both queries run once per chassis and day, and GetHorariosAgenda adds a
                        // further parameter query through BuscaHorarioRecepcaoPadrao.
                        var dataHoraAgendados = VerificaHorariosAgendados(nisParametros.Empresa, nisParametros.Revenda, chassi, date);
                        var horariosAgenda = GetHorariosAgenda(chassi, nisParametros, date);

                        var agenda = new ScheduleModel
                        {
                            Date = dataFormatada,
                            Slots = new List<SlotModel>()
                        };

                        ManterSlots(dataHoraAgendados, horariosAgenda, agenda);

                        // Days with no free slot are left out of the vehicle's schedule.
                        if (agenda.Slots.Count > 0)
                        {
                            vehicleAvailability.Schedule.Add(agenda);
                        }
                    }

                    if (vehicleAvailability.Schedule.Count > 0)
                    {
                        agendaTesteDrive.VehicleAvailability.Add(vehicleAvailability);
                    }
                }
            }
            catch (Exception ex)
            {
                SisLogSingleton.GravarLog(new SisLogBaseModel
                {
                    Empresa = nisParametros.Empresa,
                    Revenda = nisParametros.Revenda,
                    Operacao = (int)EnumListaOperacoesIntegracaoDrabetix.AgendaTesteDrive,
                    Descricao = $"Transmitir Agenda Teste Driver - {ex.RetornaMensagemDeErro()}",
                    Processo = EnumListaProcessos.IntegracaoDrabetix
                }, EnumListaSeveridades.Erro);
            }

            return agendaTesteDrive;
        }

        private static void ManterSlots(List<HorariosAgendadosModel> dataHoraAgendados, List<HorariosDisponiveisModel> horariosAgenda, ScheduleModel agenda)
        {
            // Each returned reception-hour row adds its slots to the same day; with no rows the
            // day stays empty.
            if (horariosAgenda.Count > 0)
            {
                foreach (var horario in horariosAgenda)
                {
                    GerarSlotAgenda(agenda, horario, dataHoraAgendados);
                }
            }
        }

        private static void GerarSlotAgenda(ScheduleModel agenda, HorariosDisponiveisModel horario, List<HorariosAgendadosModel> agendados)
        {
            // Maps the stored duration code to minutes: 1 gives 30, 2 gives 60 and any other value
            // 90. The result is written back onto horario, so the mapping expects a freshly read
            // row.
            if (horario.TempoAtendimento == 1)
            {
                horario.TempoAtendimento = 30;
            }
            else if (horario.TempoAtendimento == 2)
            {
                horario.TempoAtendimento = 60;
            }
            else
            {
                horario.TempoAtendimento = 90;
            }

            DateTime horaAtendimento = horario.HoraInicio;
            // Only time of day is compared, so the date parts of the stored times don't matter.
            // Example with start 08:00, end 10:00, TempoPadrao 1:00, code 1, breaks outside that
            // range and a booking at 08:00: 08:00 is booked and steps 30 to 08:30, which is
            // offered and steps 60 to 09:30, offered again, then 10:30 ends the loop.
            while (horaAtendimento.TimeOfDay < horario.HoraFim.TimeOfDay)
            {
                // A time matches a booking only on exact time of day, so a booking at 08:15 does
                // not block 08:00 or 08:30.
                if (!agendados.Exists(d => d.DataHoraAgendado.TimeOfDay == horaAtendimento.TimeOfDay))
                {
                    // A time equal to a break's start or end counts as inside it and is not
                    // offered; each of the three breaks is checked in turn.
                    if (horaAtendimento.TimeOfDay < horario.IntervaloInicio.TimeOfDay || horaAtendimento.TimeOfDay > horario.IntervaloFim.TimeOfDay)
                    {
                        if (horaAtendimento.TimeOfDay < horario.Intervalo2Inicio.TimeOfDay || horaAtendimento.TimeOfDay > horario.Intervalo2Fim.TimeOfDay)
                        {
                            if (horaAtendimento.TimeOfDay < horario.Intervalo3Inicio.TimeOfDay || horaAtendimento.TimeOfDay > horario.Intervalo3Fim.TimeOfDay)
                            {
                                agenda.Slots.Add(new SlotModel
                                {
                                    Start = horaAtendimento.ToString("HH:mm")
                                });

                                // After an offered slot the step is the total time-of-day span of
                                // TempoPadrao in minutes, so a value of 1:00 gives a step of 60.
                                horaAtendimento = horaAtendimento.AddMinutes(horario.TempoPadrao.TimeOfDay.TotalMinutes);
                                continue;
                            }
                        }
                    }
                }
                // Booked or in-break times advance by the duration in minutes rather than by
                // TempoPadrao.
                horaAtendimento = horaAtendimento.AddMinutes(horario.TempoAtendimento);

            }
        }

        /// <summary>
        /// Returns the chassis's bookings whose situation is A or F and whose DTA_AGENDAMENTO falls
        /// between PrimeiraHora and UltimaHora of the given date.
        /// </summary>
        private List<HorariosAgendadosModel> VerificaHorariosAgendados(int empresa, int revenda, string chassi, DateTime dtaAgendamento)
        {
            // The date bounds are formatted into the SQL text by CNPUtils.DataHoraPSql for the
            // configured database, while empresa, revenda and chassi are bound as parameters.
            var queryVeiculosAgendados = @$"SELECT
                        OAT.SITUACAO Situacao,
                        OAT.DTA_AGENDAMENTO DataHoraAgendado
                    FROM
                      VEI_AGENDA_TESTDRIVE OAT
                    LEFT OUTER JOIN FAT_CLIENTE FCC ON 	FCC.CLIENTE = OAT.CLIENTE
                    WHERE
                        OAT.EMPRESA = :empresa
                    AND OAT.REVENDA = :revenda
                    AND OAT.CHASSI = :chassi
                    AND OAT.SITUACAO IN ('A','F')
                    AND OAT.DTA_AGENDAMENTO >= {CNPUtils.DataHoraPSql(dtaAgendamento.PrimeiraHora(), _fabrica.bancoDeDados)}
                    AND OAT.DTA_AGENDAMENTO <= {CNPUtils.DataHoraPSql(dtaAgendamento.UltimaHora(), _fabrica.bancoDeDados)}";

            return DbContext.ObterLista<HorariosAgendadosModel>(queryVeiculosAgendados, new { empresa, revenda, chassi });
        }

        private List<VeiculosDeTesteDriveModel> GetVeiculosDeTestDrive(NisParametrosTestDriveModel nisParametros)
        {
            // Returns each chassis once, in order, among vehicles flagged VEICULO_TEST_DRIVE =
            // 'S'; a vehicle is listed only if its empresa/revenda also has reception-hour and
            // revenda rows and its model exists in VEI_MODELO.
            var sql = @"SELECT DISTINCT OFS.CHASSI AS Chassi  
                            FROM OFI_FICHA_SEGUIMENTO OFS,
                            	 VEI_MODELO VIM,
                            	 OFI_HORARIO_RECEPCAO HOR,
                            	 GER_REVENDA GR
                            WHERE
                            	HOR.EMPRESA = OFS.EMPRESA
                            	AND HOR.REVENDA = OFS.REVENDA
                            	AND OFS.VEICULO_TEST_DRIVE = 'S'
                            	AND GR.EMPRESA = OFS.EMPRESA
                            	AND GR.REVENDA = OFS.REVENDA
                            	AND OFS.EMPRESA = VIM.EMPRESA
                                AND OFS.MODELO = VIM.MODELO
                                AND OFS.EMPRESA = :Empresa
                                AND OFS.REVENDA = :Revenda                            
                            ORDER BY 
                                OFS.CHASSI";

            return DbContext.ObterLista<VeiculosDeTesteDriveModel>(sql, new { nisParametros.Empresa, nisParametros.Revenda });
        }

        private List<HorariosDisponiveisModel> GetHorariosAgenda(string chassi, NisParametrosTestDriveModel nisParametros, DateTime data)
        {
            // The reception-hour id is chosen by weekday and interpolated into the SQL text as an
            // integer; the other filters are bound parameters. Each matching row becomes one
            // HorariosDisponiveisModel carrying the vehicle's duration code and that
            // reception-hour row's times.
            var sql = $@"SELECT    
                            	OFS.CHASSI,
                                OFS.DURACAO_TEST_DRIVE TempoAtendimento,
                                HOR.TEMPO_ATENDIMENTO TempoPadrao,
                            	HOR.HORA_INICIO HoraInicio,
                            	HOR.INTERVALO1_INI IntervaloInicio,
                            	HOR.INTERVALO1_FIM IntervaloFim,
                            	HOR.INTERVALO2_INI Intervalo2Inicio,
                            	HOR.INTERVALO2_FIM Intervalo2Fim,
                            	HOR.INTERVALO3_INI Intervalo3Inicio,
                            	HOR.INTERVALO3_FIM Intervalo3Fim,
                            	HOR.HORA_FIM HoraFim	
                            FROM
                            	OFI_FICHA_SEGUIMENTO OFS,
                            	VEI_MODELO VIM,
                            	OFI_HORARIO_RECEPCAO HOR,
                            	GER_REVENDA GR
                            WHERE
                            	HOR.EMPRESA = OFS.EMPRESA
                            	AND HOR.REVENDA = OFS.REVENDA
                            	AND OFS.VEICULO_TEST_DRIVE = 'S'
                            	AND GR.EMPRESA = OFS.EMPRESA
                            	AND GR.REVENDA = OFS.REVENDA
                            	AND OFS.EMPRESA = VIM.EMPRESA
                            	AND OFS.MODELO = VIM.MODELO
                            	AND OFS.EMPRESA = :Empresa
                            	AND OFS.REVENDA = :Revenda
                            	AND OFS.CHASSI = :chassi
                                AND HOR.HORARIO_RECEPCAO = {BuscaHorarioRecepcaoPadrao(nisParametros, data)}
                            ORDER BY 
                                OFS.CHASSI";

            return DbContext.ObterLista<HorariosDisponiveisModel>(sql, new { nisParametros.Empresa, nisParametros.Revenda, chassi });
        }

        private int BuscaHorarioRecepcaoPadrao(NisParametrosTestDriveModel nisParametros, DateTime data)
        {
            var sql = @"SELECT 
                                HORARIO_TESTDRIVE HorarioTesteDrive,
                                HORARIO_TESTDRIVE_SABADO HorarioTesteDriveSabado
                           FROM 
                                VEI_PARAMETRO
                           WHERE 
                                EMPRESA = :Empresa AND
                                REVENDA = :Revenda ";

            var horarioPadrao = DbContext.Obter<HorarioPadraoModel>(sql, new { nisParametros.Empresa, nisParametros.Revenda });

            // Saturday uses HorarioTesteDriveSabado; every other day, Sunday included, uses
            // HorarioTesteDrive.
            int horarioRecepcao = horarioPadrao.HorarioTesteDrive;
            if (data.DayOfWeek == DayOfWeek.Saturday)
            {
                horarioRecepcao = horarioPadrao.HorarioTesteDriveSabado;
            }

            return horarioRecepcao;
        }

        private void AtualizarUltimoEnvio(NisParametrosTestDriveModel nisParametros)
        {
            // Stores local server time, not UTC, on the empresa/revenda row of NIS_PARAMETRO.
            DateTime dtUpdate = DateTime.Now;

            string updateUltEnvio = "UPDATE NIS_PARAMETRO SET ULT_ENVIO_TEST_DRIVE = :dtUpdate WHERE EMPRESA = :Empresa AND REVENDA = :Revenda";

            DbContext.Execute(updateUltEnvio, new { dtUpdate, nisParametros.Empresa, nisParametros.Revenda } );
        }

        public NisTD003AgendaTesteDriveModel EnviarAgendaTestDrive(int empresa, int revenda)
        {
            // Throws ArgumentException when no parameter row matches. The schedule is only built
            // and returned, not transmitted, and the last-send time is left unchanged.
            var parametros = ObterListaParametros().Find(x => x.Empresa == empresa && x.Revenda == revenda) ?? throw new ArgumentException("Parametros não encontrados para a empresa e revenda informada.");
            return BuscaDadosAgendaTestDrive(parametros);
        }
    }
}
