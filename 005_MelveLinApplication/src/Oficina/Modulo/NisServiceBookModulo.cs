/*
 * Connects the workshop to the Service Book platform in both directions, with each dealer's row in
 * NIS_PARAMETRO giving its company, branch, number, user, URL and day offset. Incoming bookings
 * are checked by ValidarInsertServiceBookBody and then opened as workshop visits by
 * InsertNewSBMelveLin; agenda requests go through ValidarGetAgendaLivre and then GetAgendaLivre.
 * Outgoing statuses are first stored in NIS_SB_STATUS_UPDATE by UpdateStatusAgenda and then posted
 * by SendSBStatus, which writes the answer back to that row, so ListaSbStatusUpdate can pick up
 * unanswered or refused rows for resending. Finished visits come from ListaAtendimentosFinalizados
 * and are marked as reported in NIS_SB_POSICAO by ConfirmaAtendimentoFinalizado.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.SisLog;
using MelveLin.DTO.Requests.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.SisLog.Modulo;
using MelveLin.Utils;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace MelveLin.Application.Oficina.Modulo
{
    /// <summary>
    /// Service Book Drabetix: receives the bookings of the platform (a workshop visit is opened for
    /// the dealer whose NIS_PARAMETRO.NUMERO_DN is the bir), answers the taken agenda times and
    /// sends the booking status back to the platform (NIS_PARAMETRO URL_SB, with the SB user and
    /// password), keeping every status sent in NIS_SB_STATUS_UPDATE and the finished visits already
    /// reported in NIS_SB_POSICAO.
    /// </summary>
    public class NisServiceBookModulo : BaseModulo
    {
        // codes made out: no file shows them; set to the database's values
        private const int DRABETIX_STATUS_CANCELADO = 2;
        /// <summary>
        /// Message template for a missing input, filled with the field or parameter name, e.g.
        /// "Campo bir obrigatório."
        /// </summary>
        private const string CAMPO_OBRIGATORIO = "Campo {0} obrigatório.";

        public NisServiceBookModulo() : base() { }

        public NisServiceBookModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// The booking body must carry the booking id, the dealer, date, time, plate and customer
        /// name; the first missing one is answered with 400.
        /// </summary>
        public SBDrabetixReponse ValidarInsertServiceBookBody(InsertServiceBookBody body)
        {
            // A null body is answered before any field is read, so the tuple list below never
            // dereferences null.
            if (body == null)
                return RespostaAgendamento(StatusCodes.Status400BadRequest, string.Format(CAMPO_OBRIGATORIO, "request"));

            // The order of this list decides which field is named when several are blank: a body
            // missing both bir and fullName is reported as missing bir.
            var obrigatorios = new List<(string Nome, string Valor)>
            {
                (nameof(body.idAgendamento), body.idAgendamento),
                (nameof(body.bir), body.bir),
                (nameof(body.serviceDate), body.serviceDate),
                (nameof(body.serviceTime), body.serviceTime),
                (nameof(body.licensePlate), body.licensePlate),
                (nameof(body.fullName), body.fullName)
            };

            // When no field is blank, FirstOrDefault returns the default tuple, whose Nome is
            // null; a real match always has a non-null name from nameof.
            var faltando = obrigatorios.FirstOrDefault(o => string.IsNullOrWhiteSpace(o.Valor));
            if (faltando.Nome != null)
                return RespostaAgendamento(StatusCodes.Status400BadRequest, string.Format(CAMPO_OBRIGATORIO, faltando.Nome));

            // The date and time must also parse together, so the caller can rely on
            // ObterDataAgendamento giving a value when it builds the visit.
            if (ObterDataAgendamento(body.serviceDate, body.serviceTime) == null)
                return RespostaAgendamento(StatusCodes.Status400BadRequest, $"Data/hora do agendamento inválida: {body.serviceDate} {body.serviceTime}.");

            return new SBDrabetixReponse { StatusCode = StatusCodes.Status200OK, Severidade = EnumListaSeveridades.Informacao };
        }

        /// <summary>
        /// Opens the workshop visit of the booking for the customer found by name, e-mail or phone,
        /// with the Service Book user and service type of NIS_PARAMETRO.
        /// </summary>
        public SBDrabetixReponse InsertNewSBMelveLin(InsertServiceBookRequest serviceBookRequest)
        {
            // The body is read without a null check, so this expects ValidarInsertServiceBookBody
            // to have passed first.
            var body = serviceBookRequest.request;

            try
            {
                // Each lookup below stops with 412 and a message naming what is missing, so the
                // visit is opened only when dealer, Service Book user and customer all exist.
                var concessionaria = ObterConcessionaria(body.bir);
                if (concessionaria == null)
                    return RespostaAgendamento(StatusCodes.Status412PreconditionFailed, $"Concessionária {body.bir} não encontrada.");

                // The parameter module shares this DbContext, so its reads run on the same
                // connection as the visit that is opened afterwards.
                var nisParametro = new MelveLin.Fabrica.Drabetix.Modulo.NisParametroModulo(DbContext).ObterNisParametro(concessionaria.Empresa, concessionaria.Revenda);
                if (nisParametro?.UsuarioPadraoSb == null)
                    return RespostaAgendamento(StatusCodes.Status412PreconditionFailed, $"Usuário padrão do Service Book não informado nos parâmetros da Drabetix da concessionária {body.bir}.");

                // The customer lookup returns 0 when nothing matches the name, e-mail or phone,
                // which the next line treats as not registered.
                var cliente = new FatClienteModulo().ObterCliente(body.fullName, body.email, body.phone);
                if (cliente == 0)
                    return RespostaAgendamento(StatusCodes.Status412PreconditionFailed, $"Cliente {body.fullName} não cadastrado.");

                // The null case was answered above, so Value here always holds the configured
                // Service Book user.
                var usuario = nisParametro.UsuarioPadraoSb.Value;

                // The visit takes its seller department from the configured user. Observacao joins
                // model, service types and comment with spaces and trims the result, so null parts
                // vanish: only serviceTypes "revisão" gives "revisão". Opt-in flags that are null
                // or empty become "N", while the disclaimer texts pass through unchanged.
                var atendimento = new AtendimentoOficinaModulo(DbContext).AbrirAtendimentoServiceBook(new AbrirAtendimentoRequest
                {
                    Empresa = concessionaria.Empresa,
                    Revenda = concessionaria.Revenda,
                    Usuario = usuario,
                    Cliente = cliente,
                    VendedorDepartamento = new FatVendedorModulo().ObterDepartamento(concessionaria.Empresa, concessionaria.Revenda, usuario),
                    IdAgendamentoSB = body.idAgendamento,
                    Placa = body.licensePlate,
                    AnoFabricacao = body.modelYear,
                    Kilometragem = body.currentKM,
                    DtaAgendamento = ObterDataAgendamento(body.serviceDate, body.serviceTime),
                    Observacao = $"{body.model} {body.serviceTypes} {body.serviceComment}".Trim(),
                    TipoServicoSB = nisParametro.TipoServicoSb,
                    OptInAdNewsSB = string.IsNullOrEmpty(body.optInAdNews) ? "N" : body.optInAdNews,
                    OptInDisclamerAdNewsSB = body.optInDisclamerAdNews,
                    OptInFinanceSB = string.IsNullOrEmpty(body.optInFinance) ? "N" : body.optInFinance,
                    OptInDisclamerFinanceSB = body.optInDisclamerFinance
                });

                // The answer cites the contact number of the new visit, so the platform's booking
                // id can be tied to the workshop record.
                return RespostaAgendamento(StatusCodes.Status200OK, $"Agendamento {body.idAgendamento} incluído no atendimento {atendimento.Contato}.");
            }
            catch (BeltaroException ex)
            {
                // A BeltaroException raised while opening the visit counts as a business refusal
                // and gets 412 with its own message; any other error is reported as 500.
                return RespostaAgendamento(StatusCodes.Status412PreconditionFailed, ex.Message);
            }
            catch (Exception ex)
            {
                return RespostaAgendamento(StatusCodes.Status500InternalServerError, ex.Message);
            }
        }

        /// <summary>
        /// Checks the agenda request before GetAgendaLivre, which relies on days having a value.
        /// </summary>
        public SBDrabetixReponse ValidarGetAgendaLivre(string bir, int? days)
        {
            if (string.IsNullOrWhiteSpace(bir))
                return new SBDrabetixReponse { StatusCode = StatusCodes.Status400BadRequest, Severidade = EnumListaSeveridades.Aviso, Response = string.Format(CAMPO_OBRIGATORIO, nameof(bir)) };

            // Zero or negative days are refused with the same "required" message as a missing
            // value.
            if (days == null || days <= 0)
                return new SBDrabetixReponse { StatusCode = StatusCodes.Status400BadRequest, Severidade = EnumListaSeveridades.Aviso, Response = string.Format(CAMPO_OBRIGATORIO, nameof(days)) };

            return new SBDrabetixReponse { StatusCode = StatusCodes.Status200OK, Severidade = EnumListaSeveridades.Informacao };
        }

        /// <summary>
        /// Taken agenda times of the dealer, day by day from the Service Book D+ of NIS_PARAMETRO for
        /// the number of days asked: a time is taken when its workshop bookings (not cancelled)
        /// reach the number of service advisors booked that day.
        /// </summary>
        public SBDrabetixReponse GetAgendaLivre(string bir, int? days)
        {
            try
            {
                // The dealer is found by its NUMERO_DN exactly as received in bir.
                var concessionaria = ObterConcessionaria(bir);
                if (concessionaria == null)
                    return new SBDrabetixReponse { StatusCode = StatusCodes.Status412PreconditionFailed, Severidade = EnumListaSeveridades.Aviso, Response = $"Concessionária {bir} não encontrada." };

                // With no D+ configured the window starts today. Example: D+ 2 and days 3 query
                // from today+2 inclusive up to, but not including, today+5, which covers three
                // whole days.
                var paramSB = ObterParamSBLogin(concessionaria.Empresa, concessionaria.Revenda);
                var dataInicial = DateTime.Today.AddDays(paramSB?.NisSbDMais ?? 0);
                var dataFinal = dataInicial.AddDays(days.Value);

                // Bookings whose scheduling situation is 'C' are left out, so they free their
                // time; rows with a null situation still count.
                var agendamentos = DbContext.ObterLista<AgendamentoConsultor>(@"SELECT DTA_AGENDAMENTO DataAgendamento,
                                                                                      DTA_PREVISTA DataPrevista,
                                                                                      VENDEDOR_AGENDADO Consultor
                                                                                 FROM OFI_ATENDIMENTO
                                                                                WHERE EMPRESA = :Empresa
                                                                                  AND REVENDA = :Revenda
                                                                                  AND DTA_AGENDAMENTO >= :DataInicial
                                                                                  AND DTA_AGENDAMENTO < :DataFinal
                                                                                  AND (SITUACAO_AGENDAMENTO IS NULL OR SITUACAO_AGENDAMENTO <> 'C')",
                    new { concessionaria.Empresa, concessionaria.Revenda, DataInicial = dataInicial, DataFinal = dataFinal });

                // Bookings are grouped first by day and then by their exact start time. Only times
                // whose booking count reaches that day's advisor count are kept, and days left
                // with no such time are dropped from the answer.
                var agenda = agendamentos
                    .GroupBy(a => a.DataAgendamento.Date)
                    .OrderBy(dia => dia.Key)
                    .Select(dia =>
                    {
                        // Advisors are counted as the distinct non-null advisors with any booking
                        // that day, never less than 1. Example: advisors 5 and 7 booked that day,
                        // three bookings at 10:00 and one at 11:00; 10:00 is returned (3 ≥ 2) and
                        // 11:00 is not. On a day whose bookings have no advisor, a single booking
                        // already takes its time.
                        var totalConsultores = Math.Max(1, dia.Select(a => a.Consultor).Where(c => c.HasValue).Distinct().Count());
                        return new NisScheduleResponse
                        {
                            date = dia.Key.ToString("yyyy-MM-dd"),
                            slots = dia.GroupBy(a => a.DataAgendamento)
                                       .OrderBy(h => h.Key)
                                       .Select(h => new DataAgendametoTotal { DataAgendamentoDB = h.Key, DataTerminoDB = h.Max(a => a.DataPrevista ?? h.Key), Total = h.Count() })
                                       .Select(h => new NisScheduleSlots { start = h.DataAgendamentoDB.ToString("HH:mm"), totalAgendamentos = h.Total, totalConsultores = totalConsultores })
                                       .Where(slot => slot.totalAgendamentos >= slot.totalConsultores)
                                       .ToList()
                        };
                    })
                    .Where(d => d.slots.Any())
                    .ToList();

                // Response carries the list of days, each with its date as yyyy-MM-dd and its
                // times as HH:mm.
                return new SBDrabetixReponse { StatusCode = StatusCodes.Status200OK, Severidade = EnumListaSeveridades.Informacao, Response = agenda };
            }
            catch (Exception ex)
            {
                // Errors in the lookup or query come back as 500 with the exception message both
                // in Menssagem and in Response.
                return new SBDrabetixReponse { StatusCode = StatusCodes.Status500InternalServerError, Severidade = EnumListaSeveridades.Erro, Menssagem = ex.Message, Response = ex.Message };
            }
        }

        /// <summary>
        /// Sends a status of a booking to the platform; the status sent is kept in
        /// NIS_SB_STATUS_UPDATE with the platform's answer, so a refused one is sent again by the
        /// service (ListaSbStatusUpdate).
        /// </summary>
        public SBDrabetixReponse UpdateStatusAgenda(NisStatusUpdateRequest request)
        {
            // Booking id, date and time are required because they are sent as they are and form
            // part of the key of the stored row.
            if (request == null || string.IsNullOrWhiteSpace(request.Id_Agendamento) || string.IsNullOrWhiteSpace(request.Data) || string.IsNullOrWhiteSpace(request.Hora))
                return new SBDrabetixReponse { StatusCode = StatusCodes.Status400BadRequest, Severidade = EnumListaSeveridades.Aviso, Menssagem = "Informe o agendamento, a data e a hora." };

            // Status must be a whole number: "abc" or an empty value is refused with 400 before
            // anything is stored.
            if (!int.TryParse(request.Status, out var status))
                return new SBDrabetixReponse { StatusCode = StatusCodes.Status400BadRequest, Severidade = EnumListaSeveridades.Aviso, Menssagem = $"Status inválido: {request.Status}." };

            // DataInclusao is set once here and used both as a column and as part of the key that
            // AtualizaRetornoStatus uses to find this row again.
            var log = new NisStatusUpdateLog
            {
                Empresa = request.Empresa,
                Revenda = request.Revenda,
                Contato = request.Contato,
                DataInclusao = DateTime.Now,
                RequestIdAgendamento = request.Id_Agendamento,
                RequestStatus = status,
                RequestData = request.Data,
                RequestHora = request.Hora
            };

            // The row is inserted before the POST. If the send fails or throws, it keeps a null
            // answer code, so ListaSbStatusUpdate lists it for resending.
            DbContext.Execute(@"INSERT INTO NIS_SB_STATUS_UPDATE (EMPRESA, REVENDA, CONTATO, DTA_INCLUSAO, ID_AGENDAMENTO, STATUS, DATA, HORA)
                                VALUES (:Empresa, :Revenda, :Contato, :DataInclusao, :RequestIdAgendamento, :RequestStatus, :RequestData, :RequestHora)", log);

            // Every outcome, including 412, error and success, is written to the system log with
            // the request and the platform's answer.
            var retorno = SendSBStatus(log);
            GerarLog(log.Empresa, log.Revenda, log.Contato, retorno.Menssagem, Method.POST, retorno.StatusCode, "Oficina/NisServiceBook/UpdateStatusAgenda", log, retorno.Response, retorno.Severidade);

            return retorno;
        }

        /// <summary>
        /// POST of one status to the platform; the answer's header and message are written back
        /// on the NIS_SB_STATUS_UPDATE row of the status.
        /// </summary>
        public SBDrabetixReponse SendSBStatus(NisStatusUpdateLog nisStatusUpdateLog)
        {
            // Also called for rows read back by ListaSbStatusUpdate, so it only relies on the
            // fields that SELECT fills.
            try
            {
                var paramSB = ObterParamSBLogin(nisStatusUpdateLog.Empresa, nisStatusUpdateLog.Revenda);
                // Returning here leaves the stored row without an answer code, so it is tried
                // again on the next resend pass.
                if (paramSB == null || string.IsNullOrWhiteSpace(paramSB.UrlSB))
                    return new SBDrabetixReponse { StatusCode = StatusCodes.Status412PreconditionFailed, Severidade = EnumListaSeveridades.Aviso, Menssagem = "URL do Service Book não informada nos parâmetros da Drabetix." };

                // The result of TryParse is ignored, so a dealer number that is not numeric is
                // sent as bir 0.
                int.TryParse(new MelveLin.Fabrica.Drabetix.Modulo.NisParametroModulo(DbContext).ObterNumeroDN(nisStatusUpdateLog.Empresa, nisStatusUpdateLog.Revenda), out var bir);

                var corpo = new NisTesteRequest
                {
                    request = new NisTesteRequestBody
                    {
                        bir = bir,
                        idAgendamento = nisStatusUpdateLog.RequestIdAgendamento,
                        status = nisStatusUpdateLog.RequestStatus.GetValueOrDefault(),
                        data = nisStatusUpdateLog.RequestData,
                        hora = nisStatusUpdateLog.RequestHora
                    }
                };

                // Basic authentication: the configured user and the password passed through
                // DeCript are joined with ":", UTF-8 encoded and Base64 encoded.
                var credencial = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(paramSB.UsuarioSB + ":" + BeltaroUtilsComponentes.DeCript(paramSB.SenhaSB)));
                var client = new RestClient(paramSB.UrlSB);
                var request = new RestRequest(Method.POST);
                request.AddHeader("Authorization", "Basic " + credencial);
                request.AddParameter("application/json", JsonConvert.SerializeObject(corpo), ParameterType.RequestBody);
                var response = client.Execute(request);

                // A status of 0, which comes back when no HTTP answer arrived, is mapped to 500 in
                // the failure answer below.
                var statusCode = (int)response.StatusCode;

                if (!response.IsSuccessful)
                {
                    // An error body may carry its details under fault or under error; fault wins
                    // when both are present.
                    var erro = string.IsNullOrWhiteSpace(response.Content) ? null : JsonConvert.DeserializeObject<NisRequestErro>(response.Content);
                    var falha = erro?.fault ?? erro?.error;
                    // Example: code "E01", message "Invalid" and no description give "E01 -
                    // Invalid". Without a parsed body, the transport error message is used, or
                    // else the HTTP status description.
                    var mensagemErro = falha != null ? $"{falha.code} - {falha.message} {falha.description}".Trim() : (response.ErrorMessage ?? response.StatusDescription);

                    // On failure only the HTTP status and the message are stored, because there is
                    // no answer body to read header counts from.
                    AtualizaRetornoStatus(nisStatusUpdateLog, statusCode, null, mensagemErro);
                    return new SBDrabetixReponse { StatusCode = statusCode == 0 ? StatusCodes.Status500InternalServerError : statusCode, Severidade = EnumListaSeveridades.Erro, Menssagem = mensagemErro, Response = erro };
                }

                // An empty or missing body leaves retorno null, so all answer fields fall back to
                // defaults and the message becomes "Status enviado.".
                var retorno = JsonConvert.DeserializeObject<NisStatusUpdateResponse>(response.Content ?? "");
                AtualizaRetornoStatus(nisStatusUpdateLog, statusCode, retorno?.response, retorno?.response?.message?.dec_Mensagem);

                return new SBDrabetixReponse
                {
                    StatusCode = statusCode,
                    Severidade = EnumListaSeveridades.Informacao,
                    Menssagem = retorno?.response?.message?.dec_Mensagem ?? "Status enviado.",
                    Response = retorno
                };
            }
            catch (Exception ex)
            {
                // An exception here leaves the stored row unanswered, so it is listed again by
                // ListaSbStatusUpdate.
                return new SBDrabetixReponse { StatusCode = StatusCodes.Status500InternalServerError, Severidade = EnumListaSeveridades.Erro, Menssagem = ex.Message };
            }
        }

        /// <summary>
        /// Writes one call of the Service Book in the system log (Drabetix integration, general
        /// operation): method, status, end point, request and answer.
        /// </summary>
        public void GerarLog(int empresa, int revenda, int? contato, string mensagem, Method metodo, int statusCode, string endPoint, object requisicao, object resposta, EnumListaSeveridades severidade)
        {
            // Every Service Book call is logged under the Drabetix integration process and its
            // general operation. Example: contact 15 with message "ok" gives "Service Book -
            // atendimento 15: ok"; without a contact the part with the visit is left out.
            var sisLogModel = new SisLogBaseModel
            {
                Empresa = empresa,
                Revenda = revenda,
                Processo = EnumListaProcessos.IntegracaoDrabetix,
                Operacao = (int)EnumListaOperacoesIntegracaoDrabetix.Geral,
                Descricao = $"Service Book{(contato.HasValue ? $" - atendimento {contato}" : string.Empty)}: {mensagem}"
            };

            // The request is serialized to JSON here, while the answer object is passed on as it
            // is.
            SisLogSingleton.GravarLogRequisicaoAsync(sisLogModel, metodo, null, statusCode, endPoint, JsonConvert.SerializeObject(requisicao), resposta, severidade);
        }

        /// <summary>
        /// Tells the platform that the booking of a cancelled workshop visit was cancelled.
        /// </summary>
        public void CancelarAgendamentoOficina(int empresa, int revenda, long contato, string idAgendamentoSB, DateTime dataAgendamento)
        {
            // The answer is not returned; the outcome is only kept in NIS_SB_STATUS_UPDATE and in
            // the system log that UpdateStatusAgenda writes. The booking moment is split into
            // yyyy-MM-dd and HH:mm:ss, the formats stored in DATA and HORA.
            UpdateStatusAgenda(new NisStatusUpdateRequest
            {
                Empresa = empresa,
                Revenda = revenda,
                Contato = (int)contato,
                Id_Agendamento = idAgendamentoSB,
                Status = DRABETIX_STATUS_CANCELADO.ToString(),
                Data = dataAgendamento.ToString("yyyy-MM-dd"),
                Hora = dataAgendamento.ToString("HH:mm:ss")
            });
        }

        /// <summary>
        /// The longest integration timer (minutes) of the dealers; one minute when none is set.
        /// </summary>
        public int GetMaxTempoIntegracao()
        {
            // Only dealers with a Service Book URL count. When none is set, or the maximum is
            // null, zero or negative, the result is 1.
            var tempo = DbContext.ObterScalar<int?>("SELECT MAX(TIMER_INTEGRACAO) FROM NIS_PARAMETRO WHERE URL_SB IS NOT NULL");
            return tempo.GetValueOrDefault() > 0 ? tempo.Value : 1;
        }

        /// <summary>
        /// Statuses sent that the platform did not accept (no answer or an answer other than 200).
        /// </summary>
        public List<NisStatusUpdateLog> ListaSbStatusUpdate()
        {
            // Rows with a null code are sends that never got an answer, such as exceptions or a
            // missing URL. Because AtualizaRetornoStatus prefers the code in the answer header, an
            // HTTP 200 whose header carries another code is also listed again.
            return DbContext.ObterLista<NisStatusUpdateLog>(@"SELECT EMPRESA Empresa,
                                                                     REVENDA Revenda,
                                                                     CONTATO Contato,
                                                                     DTA_INCLUSAO DataInclusao,
                                                                     ID_AGENDAMENTO RequestIdAgendamento,
                                                                     STATUS RequestStatus,
                                                                     DATA RequestData,
                                                                     HORA RequestHora
                                                                FROM NIS_SB_STATUS_UPDATE
                                                               WHERE RESPONSE_STATUS_CODE IS NULL
                                                                  OR RESPONSE_STATUS_CODE <> 200");
        }

        /// <summary>
        /// Finished workshop visits of Service Book bookings not yet reported as finished.
        /// </summary>
        public List<NisSbAtendimentoPosicao> ListaAtendimentosFinalizados()
        {
            // The left join keeps visits that have no NIS_SB_POSICAO row yet, and the ENVIADO test
            // drops those already confirmed, so a visit reappears here until
            // ConfirmaAtendimentoFinalizado runs for it.
            return DbContext.ObterLista<NisSbAtendimentoPosicao>(@"SELECT OA.EMPRESA Empresa,
                                                                          OA.REVENDA Revenda,
                                                                          OA.CONTATO Contato,
                                                                          OA.ID_AGENDAMENTO_SB IdAgendamento,
                                                                          OA.DTA_AGENDAMENTO DtAgendamento
                                                                     FROM OFI_ATENDIMENTO OA
                                                                     LEFT OUTER JOIN NIS_SB_POSICAO NPOS ON (OA.EMPRESA = NPOS.EMPRESA AND OA.REVENDA = NPOS.REVENDA AND OA.CONTATO = NPOS.CONTATO)
                                                                    WHERE OA.ID_AGENDAMENTO_SB IS NOT NULL
                                                                      AND OA.DTA_TERMINO IS NOT NULL
                                                                      AND OA.DTA_AGENDAMENTO IS NOT NULL
                                                                      AND (NPOS.ENVIADO IS NULL OR NPOS.ENVIADO <> 'S')");
        }

        /// <summary>
        /// Marks the finished visit as reported to the platform.
        /// </summary>
        public void ConfirmaAtendimentoFinalizado(int empresa, int revenda, int contato)
        {
            // Works as an upsert: an existing position row is flagged, and only when no row was
            // updated is a new one inserted already marked as sent.
            var alterados = DbContext.Execute(@"UPDATE NIS_SB_POSICAO SET ENVIADO = 'S' WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND CONTATO = :Contato",
                new { Empresa = empresa, Revenda = revenda, Contato = contato });

            if (alterados == 0)
            {
                DbContext.Execute(@"INSERT INTO NIS_SB_POSICAO (EMPRESA, REVENDA, CONTATO, ENVIADO) VALUES (:Empresa, :Revenda, :Contato, 'S')",
                    new { Empresa = empresa, Revenda = revenda, Contato = contato });
            }
        }

        /// <summary>
        /// Copies the platform's answer onto the log object and then updates the matching
        /// NIS_SB_STATUS_UPDATE row. Missing header or message fields are stored as 0, and the
        /// message is stored as given.
        /// </summary>
        private void AtualizaRetornoStatus(NisStatusUpdateLog log, int statusCode, NisStatusUpdateBody resposta, string mensagem)
        {
            // The status code from the answer header takes precedence over the HTTP status; the
            // HTTP status is used only when the answer has no header code.
            log.ResponseHeaderStatusCode = resposta?.header?.satus_Code ?? statusCode;
            log.ResponseHeaderQtdeTtl = resposta?.header?.qtde_Ttl ?? 0;
            log.ResponseHeaderQtdeOk = resposta?.header?.qtde_Ok ?? 0;
            log.ResponseHeaderQtdeErros = resposta?.header?.qtde_Erros ?? 0;
            log.ResponseMessageNumRegistro = resposta?.message?.num_Registro ?? 0;
            log.ResponseMessageTpRetorno = resposta?.message?.tp_Retorno ?? 0;
            log.ResponseMessageCodMensagem = resposta?.message?.cod_Mensagem ?? 0;
            log.ResponseMessageDecMensagem = mensagem;

            // The row is matched on company, branch, contact, inclusion moment and booking id, so
            // DataInclusao must be exactly the value that was inserted or read back.
            DbContext.Execute(@"UPDATE NIS_SB_STATUS_UPDATE
                                   SET RESPONSE_STATUS_CODE = :ResponseHeaderStatusCode,
                                       RESPONSE_QTDE_TTL = :ResponseHeaderQtdeTtl,
                                       RESPONSE_QTDE_OK = :ResponseHeaderQtdeOk,
                                       RESPONSE_QTDE_ERROS = :ResponseHeaderQtdeErros,
                                       RESPONSE_NUM_REGISTRO = :ResponseMessageNumRegistro,
                                       RESPONSE_TP_RETORNO = :ResponseMessageTpRetorno,
                                       RESPONSE_COD_MENSAGEM = :ResponseMessageCodMensagem,
                                       RESPONSE_DES_MENSAGEM = :ResponseMessageDecMensagem
                                 WHERE EMPRESA = :Empresa
                                   AND REVENDA = :Revenda
                                   AND CONTATO = :Contato
                                   AND DTA_INCLUSAO = :DataInclusao
                                   AND ID_AGENDAMENTO = :RequestIdAgendamento", log);
        }

        private Concessionaria ObterConcessionaria(string bir)
        {
            // NIS_PARAMETRO is the only source for turning a dealer number into company and
            // branch; the callers treat a null result as dealer not found.
            return DbContext.Obter<Concessionaria>("SELECT EMPRESA Empresa, REVENDA Revenda, NUMERO_DN NumeroDN FROM NIS_PARAMETRO WHERE NUMERO_DN = :Bir", new { Bir = bir });
        }

        private ParamSBLogin ObterParamSBLogin(int empresa, int revenda)
        {
            // Reads the dealer's Service Book login, URL, D+ day offset, e-mail, timer and service
            // type from its NIS_PARAMETRO row.
            return DbContext.Obter<ParamSBLogin>(@"SELECT USUARIO_SB UsuarioSB,
                                                         SENHA_SB SenhaSB,
                                                         URL_SB UrlSB,
                                                         NIS_SB_DMAIS NisSbDMais,
                                                         EMAIL_SB EmailSB,
                                                         TIMER_INTEGRACAO TimerIntegracao,
                                                         TIPO_SERVICO_SB TipoServicoSB
                                                    FROM NIS_PARAMETRO
                                                   WHERE EMPRESA = :Empresa
                                                     AND REVENDA = :Revenda", new { Empresa = empresa, Revenda = revenda });
        }

        /// <summary>
        /// Date and time are joined with a space and parsed with the invariant culture, so the
        /// accepted formats do not depend on the server's regional settings. Example: an ISO date
        /// plus "09:30" parses, while a blank or unreadable pair gives null.
        /// </summary>
        private static DateTime? ObterDataAgendamento(string data, string hora)
        {
            return DateTime.TryParse($"{data} {hora}", CultureInfo.InvariantCulture, DateTimeStyles.None, out var dataHora) ? dataHora : null;
        }

        /// <summary>
        /// Builds the answer used for incoming bookings. Only 200 gets information severity, and
        /// any other code gets warning. The body repeats the code as text, e.g. 412 becomes
        /// message_code "412" together with the same description.
        /// </summary>
        private static SBDrabetixReponse RespostaAgendamento(int statusCode, string mensagem)
        {
            return new SBDrabetixReponse
            {
                StatusCode = statusCode,
                Severidade = statusCode == StatusCodes.Status200OK ? EnumListaSeveridades.Informacao : EnumListaSeveridades.Aviso,
                Menssagem = mensagem,
                Response = new NisAgendamentoBodyResponse { message_code = statusCode.ToString(), message_description = mensagem }
            };
        }

        /// <summary>
        /// One row of the agenda query, filled through the column aliases. Consultor is nullable so
        /// that bookings without an advisor are skipped when advisors are counted per day.
        /// </summary>
        private class AgendamentoConsultor
        {
            public DateTime DataAgendamento { get; set; }
            public DateTime? DataPrevista { get; set; }
            public int? Consultor { get; set; }
        }
    }
}
