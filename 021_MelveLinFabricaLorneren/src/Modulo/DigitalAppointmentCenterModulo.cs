/*
 * Synchronizes workshop appointments and service consultants between the local database and a
 * remote scheduling API. ServicoAtivo is the entry point. When any HON_PARAMETRO row enables the
 * integration, it first pulls new, rescheduled and cancelled schedulings for each enabled dealer
 * through ConsultaPortalLorneren. It then pushes the pending HON_EVENTO_DIGITAL rows, those with
 * no DTA_ENVIO, as consultants (CON) or schedulings (SCH). Every API call except the token request
 * goes through Requisicao, which fetches a fresh bearer token from GetToken each time.
 * HON_EVENTO_DIGITAL is the shared ledger: stamping DTA_ENVIO takes an event off the pending list,
 * and new rows numbered MAX(ID_EVENTO)+1 store returned protocols so later passes can map a
 * protocol back to a local contact.
 */
using System;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.Fabrica.Lorneren;
using RestSharp;
using Newtonsoft.Json;
using System.Net;
using System.Collections.Generic;
using MelveLin.Oficina.CheckinOficina;
using MelveLin.DTO.Requests.Mobile;
using MelveLin.DTO.Responses.Mobile;
using System.Linq;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils;
using MelveLin.Faturamento.Modulo;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using System.Text;
using MelveLin.SisLog.Modulo;
using MelveLin.DTO.Models.SisLog;
using FatVendedor = MelveLin.DTO.Models.Fabrica.Lorneren.FatVendedor;

namespace MelveLin.Fabrica.Lorneren.Modulo
{
    public partial class DigitalAppointmentCenterModulo : BaseModulo
    {
        /// <summary>
        /// Base address put in front of every relative path given to Requisicao and of the token
        /// path in GetToken. The concatenated absolute address is passed both to the RestClient and
        /// to the RestRequest.
        /// </summary>
        private const string urlLornerenAut = "https://api.lorneren.com.br";
        /// <summary>
        /// Client id that GetToken joins with clientSecret as "id:secret" before encoding it for
        /// the Basic authorization header of the token request.
        /// </summary>
        private const string clientId = "YOUR_CLIENT_ID";
        private const string clientSecret = "YOUR_CLIENT_SECRET";
        /// <summary>
        /// Path prefix for the dealer endpoints. Most URLs here are built as usaUrlDev +
        /// "/dealers/{code}/...". The POST branch in EnvioAgendaConsultores writes the same prefix
        /// as a literal string, so changing this constant alone does not move that one call.
        /// </summary>
        private const string usaUrlDev = "/dac";

        /// <summary>
        /// Requisição padrão de post ou put para API LORNEREN.
        /// </summary>
        /// <returns>IRestResponse</returns>
        public IRestResponse Requisicao(string url, Method metodo, object hond, bool forceException = true)
        {
            // A new client and request are built for every call, and nothing is shared or reused
            // between requests.
            RestClient client = new RestClient(urlLornerenAut + url);
            RestRequest request = new RestRequest(urlLornerenAut + url, metodo);

            // GetToken performs a full token request on every call, so each API call costs two
            // HTTP round trips. A token failure throws before the main request is ever sent.
            request.AddHeader("Authorization", $@"Bearer {GetToken().access_token}");

            // A null body, as in every GET and the consultant DELETE, sends no JSON. Otherwise the
            // object is first serialized with Json.NET, so Json.NET's rules for the model shape
            // the payload.
            if (hond != null)
            {
                request.AddJsonBody(JsonConvert.SerializeObject(hond));
            }

            IRestResponse response = client.Execute(request);

            // Only status 200 counts as success, so with forceException set a 201 or 204 also
            // throws. Every call in this class passes false, so callers here receive non-200
            // responses unchanged and inspect them themselves.
            if (response.StatusCode != HttpStatusCode.OK & forceException)
            {
                // The error body is read as ReturnError. Its Code and its Errors joined by commas
                // form the exception message: code 400 with errors "a" and "b" gives "400 a,b".
                // The HTTP status becomes the exception's numeric code.
                ReturnError erro = JsonConvert.DeserializeObject<ReturnError>(response.Content);

                throw new BeltaroException(erro.Code.ToString() + " " + string.Join(",", erro.Errors), null, (int)response.StatusCode, "");
            }

            return response;
        }

        /// <summary>
        /// Get do Token de Autenticação da URL.
        /// </summary>
        /// <returns>Token</returns>
        public Token GetToken()
        {
            // Client-credentials grant. The body is the form-encoded text
            // grant_type=client_credentials, and the credentials travel in the Basic header, not
            // in the body.
            var url = "/oauth/v2/access-token";

            var client = new RestClient(urlLornerenAut + url);

            var request = new RestRequest(urlLornerenAut + url, Method.POST);

            // Id and secret are joined with a colon, and the Base64Encode extension then encodes
            // them for the Basic scheme.
            string clientSecret2 = clientId + ":" + clientSecret;

            request.AddHeader("cache-control", "no-cache");
            request.AddHeader("content-type", "application/x-www-form-urlencoded");
            request.AddParameter("application/x-www-form-urlencoded", $"grant_type=client_credentials", ParameterType.RequestBody);
            request.AddHeader("Authorization", $"Basic " + clientSecret2.Base64Encode());

            IRestResponse response = client.Execute(request);

            // IsSuccessful rejects transport failures as well as non-2xx statuses. Both surface as
            // BeltaroParametrosRequestInvalidos, so a caller of Requisicao sees a token problem as
            // this exception, not as a response object.
            if (!response.IsSuccessful)
            {
                throw new BeltaroParametrosRequestInvalidos("Falha ao solicitar o token.");
            }
            // Callers in this class read only access_token. The token is neither cached nor
            // checked for expiry; the next call simply requests another.
            return JsonConvert.DeserializeObject<Token>(response.Content);
        }

        /// <summary>
        /// Buscar Parametros Ativos.
        /// </summary>
        public void ServicoAtivo()
        {
            // When no parameter row enables the integration, the whole run is skipped: no pulls
            // and no pushes.
            bool permite = PermiteIntegracao();

            if (permite)
            {
                // One row per company and branch that enables the integration. It carries the
                // dealer number used in every URL and the page size used when listing remote
                // schedulings.
                string sqlAtivo = @"SELECT EMPRESA as Empresa,
                                                REVENDA as Revenda,
                                                NUMERO_DN as NumeroDealer,
                                                ITENS_POR_PAGINA ItensPorPagina
                                            FROM HON_PARAMETRO
                                            where UTILIZA_DIGITAL_APPOINTMENT = 'S'";

                var resultHon = DbContext.ObterLista<HonParametroDealer>(sqlAtivo);

                // Pulls for every enabled dealer finish before any pending event is pushed. An
                // exception escaping ConsultaPortalLorneren, for example a token failure, is not
                // caught here and ends the run, push phase included.
                foreach (var item in resultHon)
                {
                    ConsultaPortalLorneren(item.NumeroDealer, item.Empresa, item.Revenda, item.ItensPorPagina);
                }

                // Pending events of all enabled branches, read in ID_EVENTO order, so the events
                // of one contact are pushed in the order they were recorded.
                var resultLorneren = LornerenRequest();

                foreach (var item in resultLorneren)
                {

                    // Only CON and SCH are dispatched. Events of any other type are left
                    // untouched, keep a null DTA_ENVIO and come back in the pending list on every
                    // run.
                    switch (item.TipoEvento)
                    {
                        case "CON":
                            Consultantes(item);
                            break;

                        case "SCH":
                            EnvioAgendaConsultores(item);
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// Cadastrando dealer no Portal
        /// </summary>
        /// <returns>Resposta do Request</returns>
        public ResponsePuts CadastroRevenda(List<LornerenRequest> resultLorneren)
        {
            // Registers, updates or removes a webhook per pending event and seller. The dealer
            // code, URL and method are chosen per event, and the last response is stored on the
            // event row.
            string dealerCode = "";
            string url = "";
            Method method;
            IRestResponse response = null;
            // convert holds the last parsed reply. Its protocolNumber is cleared at the start of
            // each event, so a failed call for this event does not store the previous event's
            // protocol.
            ResponsePuts convert = new ResponsePuts();
            DealerWebhook model = new DealerWebhook();
            CustomHeaders header = new CustomHeaders();
            TechNotifications unity = new TechNotifications();

            model.Custom = new List<CustomHeaders>();
            model.TechNotif = new List<TechNotifications>();

            foreach (var item in resultLorneren)
            {
                convert.protocolNumber = "";
                // Protocol already stored for this event row, if any. When present it is prefixed
                // with the event type to form the webhook protocol: type SCH and protocol 123 give
                // "SCH123".
                Protocolo result = SqlAuxWebHook(item.Empresa, item.Revenda, item.IdEvento);

                // An event without a seller code loads every eligible seller of the branch, and
                // one webhook call is made per seller. With a seller code, only that seller is
                // used.
                var varVendedor = VendedorRequest(item.Vendedor, item.Empresa, item.Revenda, string.IsNullOrEmpty(item.Vendedor));

                foreach (var itemVendedor in varVendedor)
                {
                    // 'I' and 'U' send the full webhook definition, POST for 'I' and PUT for 'U'.
                    // 'E' sends a DELETE carrying only the dealer code and the action.
                    if (item.SubtipoEvento == 'I' || item.SubtipoEvento == 'U')

                    {
                        dealerCode = item.NumeroDealer.ToString();
                        model.DealerCode = item.NumeroDealer.ToString();
                        model.PostBackUrl = item.UrlWebHook;
                        model.WebhookAttempts = 1;

                        if (!string.IsNullOrEmpty(result.protocolNumber)) model.WebHookProtocol = item.TipoEvento + result.protocolNumber;


                        header.CustomHeaderKey = "Authorization";
                        // A token fetched at this moment is stored as an Authorization custom
                        // header inside the webhook definition, with a leading space before
                        // "Bearer".
                        header.CustomHeaderValue = " Bearer " + GetToken().access_token;
                        model.Custom.Add(header);

                        // The seller's user e-mail and the branch's configured notification users
                        // are registered as the webhook's technical contacts.
                        unity.TechNotificationEmail = itemVendedor.Email;
                        unity.TechNotificationName = item.UsuariosNotifWebhook;
                        model.TechNotif.Add(unity);

                        // The provider code "APO" and action "schedule.created" are fixed for
                        // every webhook sent from here. DealerUpdate forces the same provider
                        // code.
                        model.DmsProviderCode = "APO";
                        model.Action = "schedule.created";

                        if (item.SubtipoEvento == 'I')
                        {
                            method = Method.POST;
                        }
                        else
                        {
                            method = Method.PUT;
                        }
                        url = usaUrlDev + "/dealers/" + dealerCode + "/webhooks";
                        response = Requisicao(url, method, model, false);
                    }
                    else if (item.SubtipoEvento == 'E')
                    {
                        model.DealerCode = item.NumeroDealer.ToString();
                        model.Action = "schedule.created";
                        method = Method.DELETE;
                        url = usaUrlDev + "/dealers/" + dealerCode + "/webhooks";
                        response = Requisicao(url, method, model, false);
                    }

                    // A 200 reply is parsed for its protocol. Any other status records an internal
                    // mail message for the seller's user carrying the response's transport error
                    // text.
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        convert = JsonConvert.DeserializeObject<ResponsePuts>(response.Content);
                    }
                    else
                    {

                        GerMensagemCorreioInterno.GravaMensagem(itemVendedor.Usuario.ToString().ToInt(), itemVendedor.Usuario.ToString().ToInt(), @"Lorneren - Digital Appointment", response.ErrorMessage);

                    }
                }

                // After all sellers of an event are handled, the event row gets the last response:
                // send time, body, HTTP status and protocol. Setting DTA_ENVIO removes the row
                // from the pending list read by LornerenRequest.
                string sqlUpdate = $@" UPDATE HON_EVENTO_DIGITAL SET DTA_ENVIO = :dataAtual,
                                                                MENSAGEM = :mensagem,
                                                                COD_RETORNO = :codRetorno,
                                                                PROTOCOLO = :protocolo
                                                                WHERE EMPRESA = :empresa
                                                                and REVENDA = :revenda
                                                                and ID_EVENTO = :idEvento";
                DbContext.Execute(sqlUpdate, new
                {
                    dataAtual = DateTime.Now,
                    mensagem = response.Content,
                    codRetorno = response.StatusCode,
                    protocolo = convert.protocolNumber,
                    empresa = item.Empresa,
                    revenda = item.Revenda,
                    idEvento = item.IdEvento
                });
            }
            return convert;
        }

        /// <summary>
        /// Envia os consultores (evento "CON") para o portal: 'I' inclui, 'U' altera e 'E' exclui o
        /// consultor do vendedor do evento (todos os consultores da revenda quando o evento não traz
        /// vendedor). O consultor é identificado pelo CPF do vendedor, e suas disponibilidades vêm do
        /// horário de recepção (segunda a sexta) e do horário de recepção de sábado.
        /// Retorna as respostas aceitas pelo portal (status OK).
        /// </summary>
        public List<ResponsePuts> Consultantes(LornerenRequest item)
        {
            var convert = new ResponsePuts();
            var respostas = new List<ResponsePuts>();
            IRestResponse response = null;
            // Collection address of the dealer's consultants. POST uses it as is; PUT and DELETE
            // append the consultant code as the last path segment.
            string url = $"{usaUrlDev}/dealers/{item.NumeroDealer}/consultants";

            // With no seller on the event, every eligible seller of the branch is sent, one
            // request each.
            var varVendedor = VendedorRequest(item.Vendedor, item.Empresa, item.Revenda, string.IsNullOrEmpty(item.Vendedor));

            foreach (var itemVendedor in varVendedor)
            {
                // ConsultantCode is the CPF as text, the same value ConsultaPortalLorneren later
                // matches against FAT_VENDEDOR.CPF; a null CPF gives a null code. StatusConsultant
                // is false for an exclusion or an inactive seller. ShowPortal follows the seller's
                // own flag, so a seller can be active yet hidden.
                var consultor = new Consultants
                {
                    DealerCode = item.NumeroDealer.ToString(),
                    ConsultantCode = itemVendedor.Cpf?.ToString(),
                    ConsultantName = itemVendedor.Nome,
                    ShowPortal = itemVendedor.ApareceDigitalAppointment == 'S',
                    StatusConsultant = item.SubtipoEvento != 'E' && itemVendedor.Ativo == 'S',
                    ConsultantAvailabilities = new List<ConsultantAvailability>()
                };

                // Weekdays 1 to 5 share one reception schedule, and day 6 uses the Saturday
                // schedule. A seller without a Saturday schedule sends five entries. A missing
                // schedule row for either leaves those days out.
                var horarioSemana = RetornaHorarioRecepcao(item.Empresa, item.Revenda, itemVendedor.HorarioRecepcao);
                if (horarioSemana != null)
                {
                    for (int diaSemana = 1; diaSemana <= 5; diaSemana++)
                    {
                        consultor.ConsultantAvailabilities.Add(MontaDisponibilidade(diaSemana, horarioSemana));
                    }
                }

                var horarioSabado = RetornaHorarioRecepcao(item.Empresa, item.Revenda, itemVendedor.HorarioRecepcaoSabado);
                if (horarioSabado != null)
                {
                    consultor.ConsultantAvailabilities.Add(MontaDisponibilidade(6, horarioSabado));
                }

                Method method;
                string urlConsultor = url;
                // 'I' posts to the collection, 'E' deletes by code, and every other subtype, 'U'
                // included, is sent as a PUT to the consultant's own address.
                switch (item.SubtipoEvento)
                {
                    case 'I':
                        method = Method.POST;
                        break;
                    case 'E':
                        method = Method.DELETE;
                        urlConsultor = $"{url}/{consultor.ConsultantCode}";
                        break;
                    default:
                        method = Method.PUT;
                        urlConsultor = $"{url}/{consultor.ConsultantCode}";
                        break;
                }

                // DELETE carries no body. POST and PUT wrap the single consultant in a one-element
                // list, the shape the consultants endpoint receives.
                response = Requisicao(urlConsultor, method, method == Method.DELETE ? null : new List<Consultants> { consultor }, false);

                // Each consultant request is logged with the consultant payload, the method and
                // the raw response, whatever the outcome.
                ProcessoDeLogs(item.Empresa, item.Revenda, consultor, $"Envio do consultor de documento: {consultor.ConsultantCode}", method, response);

                // Only a 200 with a non-empty body is collected. An empty 200 or any other status
                // goes to the seller's internal mail with the transport error, or with the body
                // when there is no error text.
                if (response.StatusCode == HttpStatusCode.OK && !string.IsNullOrEmpty(response.Content))
                {
                    convert = JsonConvert.DeserializeObject<ResponsePuts>(response.Content);
                    respostas.Add(convert);
                }
                else
                {
                    GerMensagemCorreioInterno.GravaMensagem(itemVendedor.Usuario.ToString().ToInt(), itemVendedor.Usuario.ToString().ToInt(), @"Lorneren - Digital Appointment", response.ErrorMessage ?? response.Content);
                }
            }

            // The event is stamped with the last consultant's answer (or none, when the event has
            // no seller), so it leaves the pending list.
            UpdateEvento(response?.Content, (int)(response?.StatusCode ?? 0), convert.protocolNumber, item.Empresa, item.Revenda, item.IdEvento, DateTime.Now);

            return respostas;
        }

        /// <summary>
        /// Disponibilidade de um dia: primeiro período do início ao primeiro intervalo, último
        /// período do fim do intervalo ao fim (sem intervalo, um só período).
        /// </summary>
        private ConsultantAvailability MontaDisponibilidade(int diaSemana, MelveLin.VeiculoCompartilhado.Modulo.OfiHorarioRecepcaoResult horario)
        {
            // An interval counts only when both its start and its end are set. Example:
            // 08:00–18:00 with a 12:00–13:30 break gives periods 08:00–12:00 and 13:30–18:00.
            // Without a break it gives 08:00–18:00 with null last-period times.
            var possuiIntervalo = horario.Intervalo1Ini.HasValue && horario.Intervalo1Fim.HasValue;

            return new ConsultantAvailability
            {
                WeekDay = diaSemana,
                StartTimeFirstPeriod = horario.HoraInicio.ToString("HH:mm"),
                EndTimeFirstPeriod = possuiIntervalo ? horario.Intervalo1Ini.Value.ToString("HH:mm") : horario.HoraFim.ToString("HH:mm"),
                StartTimeLastPeriod = possuiIntervalo ? horario.Intervalo1Fim.Value.ToString("HH:mm") : null,
                EndTimeLastPeriod = possuiIntervalo ? horario.HoraFim.ToString("HH:mm") : null
            };
        }

        private MelveLin.VeiculoCompartilhado.Modulo.OfiHorarioRecepcaoResult RetornaHorarioRecepcao(int empresa, int revenda, int? horarioRecepcao)
        {
            // A seller without this schedule id returns null without querying, and Consultantes
            // then adds no availability for those days.
            if (!horarioRecepcao.HasValue)
            {
                return null;
            }

            string sqlHorario = @"SELECT HORA_INICIO as HoraInicio,
                                         HORA_FIM as HoraFim,
                                         INTERVALO1_INI as Intervalo1Ini,
                                         INTERVALO1_FIM as Intervalo1Fim
                                    FROM OFI_HORARIO_RECEPCAO
                                   WHERE EMPRESA = :empresa
                                     and REVENDA = :revenda
                                     and HORARIO_RECEPCAO = :horarioRecepcao";

            // Reads one reception schedule of the branch by its id. Callers check the result for
            // null before building availabilities.
            return DbContext.Obter<MelveLin.VeiculoCompartilhado.Modulo.OfiHorarioRecepcaoResult>(sqlHorario, new { empresa, revenda, horarioRecepcao = horarioRecepcao.Value });
        }

        /// <summary>
        /// Buscar Consultantes
        /// </summary>
        /// <returns>Resposta do Request</returns>
        public ConsultantsGet ConsultantesGET(int dealerCode, bool showAvailabilities)
        {
            ConsultantsGet response = new ConsultantsGet();

            Method method = Method.GET;

            // showAvailabilities is written with bool.ToString, so the query carries "True" or
            // "False".
            string url = $"{usaUrlDev}/dealers/{dealerCode}/consultants";

            url += $"?showAvailabilities={showAvailabilities}";

            // The body is parsed as a consultant list, and the HTTP status is copied into the
            // wrapper so callers can tell a failed call from an empty list.
            var responseRequest = Requisicao(url, method, null, false);

            string resposta = responseRequest.Content;

            response.StatusCode = (int)responseRequest.StatusCode;

            List<Consultants> retorno = JsonConvert.DeserializeObject<List<Consultants>>(resposta);

            response.Content = retorno;

            return response;
        }
        /// <summary>
        /// Buscar Indisponibilidades
        /// </summary>
        /// <returns>Resposta do Request</returns>
        public Indisponibilidade RegistrarIndisponibilidadeRevendaGET(int dealerCode, string consultantCode = null)
        {
            Indisponibilidade response = new Indisponibilidade();

            Method method = Method.GET;

            string url = $"{usaUrlDev}/dealers/{dealerCode}/unavailabilities";

            // Without a consultant code, the whole dealer's unavailability list is requested; with
            // one, the list is filtered by that code.
            if (!string.IsNullOrEmpty(consultantCode)) url += "?consultantCode=" + consultantCode;

            var responseRequest = Requisicao(url, method, null, false);

            string resposta = responseRequest.Content;

            response.StatusCode = (int)responseRequest.StatusCode;

            // The parsed body and the HTTP status are returned together in the Indisponibilidade
            // wrapper.
            IndisponibilidadeRevendaGet retorno = JsonConvert.DeserializeObject<IndisponibilidadeRevendaGet>(resposta);

            response.Content = retorno;

            return response;
        }

        /// <summary>
        /// Post de Indisponibilidades da Revenda
        /// </summary>
        /// <returns>Resposta do Request</returns>
        public ResponsePuts RegistrarIndisponibilidadeRevendaPOST(IndisponibilidadeRevenda model, int dealerCode)
        {
            ResponsePuts convert = new ResponsePuts();
            Method method = Method.POST;

            string url = $"{usaUrlDev}/dealers/{dealerCode}/unavailabilities";

            // The endpoint receives a list, so the single unavailability is wrapped in a
            // one-element list.
            var indisponibilidades = new List<IndisponibilidadeRevenda>();
            indisponibilidades.Add(model);

            var response = Requisicao(url, method, indisponibilidades, false);

            // StatusCode is overwritten with the HTTP status after parsing, so the returned object
            // carries the transport result even if the body had its own code.
            convert = JsonConvert.DeserializeObject<ResponsePuts>(response.Content);
            convert.StatusCode = (int)response.StatusCode;

            return convert;
        }

        /// <summary>
        /// Buscar Disponibilidade do Consultor.
        /// </summary>
        /// <returns>Resposta do Request</returns>
        public AvailabilitiesGet AvailabilitiesGet(int dealerCode, string consultantCode, DateTime? date)
        {
            AvailabilitiesGet response = new AvailabilitiesGet();

            Method method = Method.GET;

            string url = $"{usaUrlDev}/dealers/{dealerCode}/availabilities";

            // Query parameters are joined with "?" first and "&" after. A code plus a date ends
            // the URL in ?consultantCode=<code>&date=yyyy-MM-dd; a date alone ends it in
            // ?date=yyyy-MM-dd. A null date has an empty ToString, so no date parameter is added.
            if (!string.IsNullOrEmpty(consultantCode)) url += "?consultantCode=" + consultantCode;
            if (!string.IsNullOrEmpty(date.ToString())) url += (url.Contains("?") ? "&" : "?") + "date=" + date.Value.ToString("yyyy-MM-dd");

            var responseRequest = Requisicao(url, method, null, false);

            string resposta = responseRequest.Content;
            response.StatusCode = (int)responseRequest.StatusCode;

            // A 200 body is the availability object itself. Any other body is read as a full
            // AvailabilitiesGet envelope, and its errors, content, message and StatusCode replace
            // the values taken from the HTTP response.
            if (response.StatusCode == 200)
            {
                Availabilities retorno = JsonConvert.DeserializeObject<Availabilities>(resposta);
                response.Content = retorno;
            }
            else
            {
                AvailabilitiesGet retorno = JsonConvert.DeserializeObject<AvailabilitiesGet>(resposta);
                response.Errors = retorno.Errors;
                response.Content = retorno.Content;
                response.Message = retorno.Message;
                response.StatusCode = retorno.StatusCode;
            }

            return response;
        }

        /// <summary>
        /// Buscar Disponibilidade do Dealer.
        /// </summary>
        /// <returns>Resposta do Request</returns>
        public Dealer DealerGet(int dealerCode)
        {
            Dealer response = new Dealer();

            Method method = Method.GET;

            string url = $"{usaUrlDev}/dealers/{dealerCode}";

            var responseRequest = Requisicao(url, method, null, false);

            string resposta = responseRequest.Content;

            response.StatusCode = (int)responseRequest.StatusCode;

            // The body is parsed as the dealer's availability data, and the HTTP status travels
            // with it in the Dealer wrapper.
            DealerAvailabilities retorno = JsonConvert.DeserializeObject<DealerAvailabilities>(resposta);

            response.Content = retorno;

            return response;
        }
        /// <summary>
        /// post de agenda do dealer.
        /// </summary>
        /// <returns>Resposta do Request</returns>
        public ResponsePuts DealerUpdate(DealerAvailabilities model, int dealerCode)
        {
            ResponsePuts convert = new ResponsePuts();
            // The provider code is forced to "APO" on the caller's own model before sending, the
            // same code CadastroRevenda puts in webhooks.
            model.DmsProviderCode = "APO";

            Method method = Method.PATCH;

            string url = $"{usaUrlDev}/dealers/{dealerCode}";

            // PATCH sends the whole model. The result is the parsed body with the HTTP status
            // copied onto it.
            var response = Requisicao(url, method, model, false);

            convert = JsonConvert.DeserializeObject<ResponsePuts>(response.Content);
            convert.StatusCode = (int)response.StatusCode;

            return convert;
        }
        /// <summary>
        /// Envia req do POST SCHEMDULES. 
        /// </summary>
        /// <returns>Resposta dos Request</returns>
        public List<ResponsePuts> EnvioAgendaConsultores(LornerenRequest item)
        {
            // converteResposta keeps the latest parsed reply. respostas gets one entry per request
            // sent, in send order, failures included.
            var converteResposta = new ResponsePuts();
            var respostas = new List<ResponsePuts>();

            var envioAgendamento = new EnvioAgendamento();
            var ordemServico = new OrdemServicoAux();
            var scheduleFacilities = new ScheduleFacilities();
            var nroOs = new OrdemServico();
            var servicoselecionado = new ScheduleServices();
            var servicoparts = new ServiceParts();
            var serviceParts = new PecasAux();
            var servicos = new Servicos();
            var pecaSelecionada = new PecasSolicitadas();
            var arrayAuxiliar = new MesclagemAux();

            string dealerCode = "";
            string url = "";
            Method method = Method.GET;

            // ServicoAtivo calls this only for SCH events, so this branch always runs from there.
            // The lists and nested objects are created before filling, so the later Add calls and
            // property sets do not meet null.
            if (item.TipoEvento == "SCH")
            {
                envioAgendamento = new EnvioAgendamento();
                ordemServico = new OrdemServicoAux();
                serviceParts = new PecasAux();
                servicos = new Servicos();
                servicoparts = new ServiceParts();
                arrayAuxiliar.NroOsAux = new List<OrdemServicoAux>();
                arrayAuxiliar.ServicosAux = new List<Servicos>();
                arrayAuxiliar.PecasAux = new List<PecasAux>();
                servicoselecionado.ServiceParts = new List<ServiceParts>();

                envioAgendamento.DealerServiceOrders = new List<OrdemServico>();
                envioAgendamento.ScheduleFacilities = new List<ScheduleFacilities>();
                envioAgendamento.ScheduleServices = new List<ScheduleServices>();
                envioAgendamento.Customer = new Customer();
                envioAgendamento.Customer.CustomerModel = new CustomerModel();
                envioAgendamento.ReasonCancellation = new ReasonCancellation();

                // Inclusions always build a scheduling, and updates only when the event has a
                // contact. Every other case, including 'E', sends nothing and leaves the event
                // unstamped, so it is read again on the next run.
                if ((item.SubtipoEvento == 'I') || (item.SubtipoEvento == 'U' && item.Contato != 0))
                {
                    // Appointment data, sellers and the requested parts, services and orders are
                    // loaded once for the event and reused for every seller.
                    var varAgendamento = SQLDadosAgendamento(item.Empresa, item.Revenda, item.Contato);

                    var varVendedor = VendedorRequest(item.Vendedor, item.Empresa, item.Revenda, string.IsNullOrEmpty(item.Vendedor));

                    var varPecasSolicitadas = SQLPecasSolicitadas(item.Empresa, item.Revenda, item.Contato);
                    // One scheduling request is sent per seller. The same envioAgendamento object
                    // is refilled on each pass of this loop.
                    foreach (var itemVendedor in varVendedor)
                    {
                        envioAgendamento.Origin = "dms";
                        envioAgendamento.DealerCode = item.NumeroDealer.ToString();
                        dealerCode = item.NumeroDealer.ToString();
                        // The consultant is identified by CPF, the code Consultantes registers.
                        envioAgendamento.ConsultantCode = itemVendedor.Cpf.ToString();

                        // The appointment time is sent as yyyy-MM-dd HH:mm:ss in 24-hour form.
                        envioAgendamento.DateTimeSchedule = varAgendamento.DtaAgendamento.ToString("yyyy-MM-dd HH:mm:ss");

                        // The appointment's free-text observation becomes the customer's
                        // description of the request.
                        string sqlObservacao = @"SELECT OBSERVACAO FROM OFI_ATENDIMENTO where EMPRESA = :empresa
                                                                                and REVENDA = :revenda
                                                                                and CONTATO = :contato";

                        envioAgendamento.CustomerVoice = DbContext.Obter<string>(sqlObservacao, new
                        {
                            empresa = item.Empresa,
                            revenda = item.Revenda,
                            contato = item.Contato
                        });

                        // The event's stored protocol, when present, references an existing remote
                        // scheduling. ScheduleProtocol itself is always sent as null.
                        if (!string.IsNullOrEmpty(item.Protocolo))
                        {
                            envioAgendamento.ScheduleProtocolReference = item.Protocolo;
                        }
                        else
                        {
                            envioAgendamento.ScheduleProtocolReference = null;
                        }

                        envioAgendamento.ScheduleProtocol = null;

                        // The status starts as agendado and may be replaced below in this order:
                        // reagendado, noshow, show, cancelado, with the last applicable one
                        // winning. Example: a rescheduled contact with StatusEvento "2", one
                        // service order and no cancellation reason is sent as show.
                        envioAgendamento.StatusSchedule = "agendado";

                        #region Reagendamento

                        if (item.SubtipoEvento == 'U')
                        {
                            // The latest event of this contact that already holds a protocol
                            // supplies the reference for the update. The query filters only by
                            // contact.
                            var listaContatoLorneren = $"SELECT max(ID_EVENTO) FROM HON_EVENTO_DIGITAL WHERE CONTATO = :contato and PROTOCOLO is not null";
                            string idEventoLorneren = DbContext.Obter<string>(listaContatoLorneren, new
                            {
                                contato = item.Contato
                            });

                            // When such an event exists, its protocol replaces the reference, even
                            // if that protocol is null. A non-null protocol with no cancellation
                            // reason turns the status into reagendado, which later triggers the
                            // extra POST after a successful PATCH.
                            if (idEventoLorneren != null)
                            {
                                string statusAgendamentoLorneren = $"SELECT PROTOCOLO FROM HON_EVENTO_DIGITAL WHERE CONTATO = :contato and PROTOCOLO is not null and ID_EVENTO = :idEvento";

                                string protocoloLorneren = DbContext.Obter<string>(statusAgendamentoLorneren, new
                                {
                                    contato = item.Contato,
                                    idEvento = idEventoLorneren
                                });

                                envioAgendamento.ScheduleProtocolReference = protocoloLorneren;
                                if (protocoloLorneren != null)
                                {
                                    if (string.IsNullOrEmpty(varAgendamento.MotivoCancelamentoAgenda.ToString()))
                                    {
                                        envioAgendamento.StatusSchedule = "reagendado";
                                    }
                                }
                            }
                            else
                            {
                                // Without an earlier protocol, only an informative log is written,
                                // and the request still goes out with the event's own reference.
                                var LogModel = new SisLogBaseModel();
                                LogModel.Descricao = $"Não foi possível realizar a consulta de protocolo pois o mesmo não existe para o contato: {item.Contato} na revenda: {item.Empresa}.{item.Revenda}";
                                LogModel.Empresa = item.Empresa;
                                LogModel.Revenda = item.Revenda;
                                LogModel.Processo = EnumListaProcessos.AAP_DIGITAL_APPOINTMENT;
                                LogModel.Operacao = EnumListaOperacoes.OPE_INCLUSAO;

                                SisLogSingleton.GravarLogAsync(LogModel, EnumListaSeveridades.INFORMATIVO);
                            }

                        }

                        #endregion
                        // The local contact number is sent as the dealer's scheduling code. The
                        // pull passes read it back to find the contact again.
                        envioAgendamento.DealerScheduleCode = item.Contato.ToString();

                        // StatusEvento "1" marks a no-show. "2" becomes show only if the contact
                        // already has at least one service order.
                        if (item.StatusEvento == "1")
                        {
                            envioAgendamento.StatusSchedule = "noshow";
                        }

                        // Service order numbers are copied into the auxiliary list and then sent
                        // as text in DealerServiceOrders.
                        foreach (var itemOS in varPecasSolicitadas.DadosOS)
                        {
                            ordemServico = new OrdemServicoAux();
                            ordemServico.NroOs = itemOS.NroOs;
                            arrayAuxiliar.NroOsAux.Add(ordemServico);
                        }

                        foreach (var nroOsItem in arrayAuxiliar.NroOsAux)
                        {
                            nroOs = new OrdemServico();
                            nroOs.DealerServiceOrderId = nroOsItem.NroOs.ToString();
                            envioAgendamento.DealerServiceOrders.Add(nroOs);
                        }

                        if ((item.StatusEvento == "2" && envioAgendamento.DealerServiceOrders.Count != 0))
                        {
                            envioAgendamento.StatusSchedule = "show";
                        }

                        // FISJUR "F" maps to PF and any other value to PJ. That choice also
                        // decides whether the CPF or the CNPJ is sent as the document.
                        envioAgendamento.Customer.CustomerType = varAgendamento.TipoCliente == "F" ? "PF" : "PJ";

                        if (envioAgendamento.Customer.CustomerType == "PF")
                        {
                            envioAgendamento.Customer.CustomerDocument = varAgendamento.CPF;
                        }
                        else
                        {
                            envioAgendamento.Customer.CustomerDocument = varAgendamento.CNPJ;
                        }


                        envioAgendamento.Customer.CustomerName = varAgendamento.NomeCliente;
                        envioAgendamento.Customer.CustomerEmail = varAgendamento.Email;

                        // && binds tighter than ||, so the cell phone is sent when the area code
                        // has two digits or the number has eight. Area code and number are
                        // concatenated as text: 51 and 98765432 give "5198765432".
                        if (varAgendamento.DddCelular != null && varAgendamento.DddCelular.ToString().Length == 2 || varAgendamento.Celular != null && varAgendamento.Celular.ToString().Length == 8)
                        {
                            envioAgendamento.Customer.CustomerCellPhone = varAgendamento.DddCelular + varAgendamento.Celular.ToString();
                        }
                        else
                        {
                            envioAgendamento.Customer.CustomerCellPhone = null;
                        }
                        // The landline is never sent.
                        envioAgendamento.Customer.CustomerPhone = null;

                        // Vehicle family type "A" is sent as 4W and "M" as 2W. Any other or
                        // missing type is sent as an empty string, while the family code is still
                        // sent.
                        if (varAgendamento.Familia != null)
                        {
                            string sqlFamilia = $@"SELECT TIPO_FAMILIA FROM VEI_FAMILIA WHERE EMPRESA = :empresa
                                                                                AND FAMILIA = :familia";

                            string tipoFamilia = DbContext.Obter<string>(sqlFamilia, new
                            {
                                empresa = item.Empresa,
                                familia = varAgendamento.Familia
                            });

                            if (tipoFamilia == "A")
                            {
                                envioAgendamento.Customer.CustomerModel.FamilyType = "4W";
                            }
                            else if (tipoFamilia == "M")
                            {
                                envioAgendamento.Customer.CustomerModel.FamilyType = "2W";
                            }
                            else
                            {
                                envioAgendamento.Customer.CustomerModel.FamilyType = "";
                            }
                            envioAgendamento.Customer.CustomerModel.FamilyCode = varAgendamento.Familia.ToString();
                        }

                        // The remaining vehicle fields come from left-joined tables and may be
                        // absent. Each is set only when the appointment data has a value and is
                        // otherwise left unset.
                        if (!string.IsNullOrEmpty(varAgendamento.DesFamilia))
                        {
                            envioAgendamento.Customer.CustomerModel.FamilyName = varAgendamento.DesFamilia;
                        }

                        if (!string.IsNullOrEmpty(varAgendamento.Modelo))
                        {
                            envioAgendamento.Customer.CustomerModel.ModelCode = varAgendamento.Modelo;
                        }

                        if (!string.IsNullOrEmpty(varAgendamento.DesModelo))
                        {
                            envioAgendamento.Customer.CustomerModel.ModelName = varAgendamento.DesModelo;
                        }

                        if (varAgendamento.AnoModelo != null)
                        {
                            envioAgendamento.Customer.CustomerModel.ModelYear = (int)varAgendamento.AnoModelo;
                        }

                        if (!string.IsNullOrEmpty(varAgendamento.Versao))
                        {
                            envioAgendamento.Customer.CustomerModel.ModelVersion = varAgendamento.Versao;
                        }

                        if (varAgendamento.KmAtual != null)
                        {
                            envioAgendamento.Customer.CustomerModel.ModelKm = (int)varAgendamento.KmAtual;
                        }

                        if (!string.IsNullOrEmpty(varAgendamento.Placa))
                        {
                            envioAgendamento.Customer.CustomerModel.ModelPlate = varAgendamento.Placa;
                        }
                        else
                        {
                            // A booking without a plate is sent with this fixed plate.
                            // ConsultaPortalLorneren matches the same literal to tell such bookings
                            // apart, so both places must change together.
                            envioAgendamento.Customer.CustomerModel.ModelPlate = "AAA0001";
                        }

                        // Each requested service is checked for an active kit of the company. A
                        // kit with a factory code makes it a revision identified by that code.
                        // Otherwise it is a maintenance item identified by the local service code,
                        // and RoaServiceCode becomes OTHER_REQUEST.
                        foreach (var itemServico in varPecasSolicitadas.DadosServico)
                        {
                            servicos = new Servicos();
                            KitRoa resultKit = new KitRoa();
                            if (!string.IsNullOrEmpty(itemServico.Kit))
                            {
                                string sqlKit = @"SELECT KIT_FABRICA as KitFabrica,
                                        DES_KIT as DesKit,
                                        PRECO_PECAS as PrecoPecas,
                                        PRECO_SERVICOS as PrecoServico
                                            from PEC_KIT
                                            where EMPRESA = :empresa
                                                and KIT_ATIVO = 'S'
                                                and KIT = :kit";


                                resultKit = DbContext.Obter<KitRoa>(sqlKit, new
                                {
                                    empresa = item.Empresa,
                                    kit = itemServico.Kit
                                });
                            }
                            if (!string.IsNullOrEmpty(resultKit.KitFabrica))
                            {
                                // RoaServiceCode is overwritten for every service, so the last
                                // service decides it: a kit service followed by a plain one ends
                                // as OTHER_REQUEST.
                                envioAgendamento.RoaServiceCode = resultKit.KitFabrica ?? "";
                                servicos.ServiceCode = resultKit.KitFabrica ?? "";
                                servicos.ServiceType = "Revisão";
                            }
                            else
                            {
                                envioAgendamento.RoaServiceCode = "OTHER_REQUEST";
                                servicos.ServiceCode = itemServico.Servico.ToString();
                                servicos.ServiceType = "Manutenção";
                            }
                            servicos.ServiceDescription = itemServico.Descricao;
                            servicos.ServiceTmoRef = itemServico.Quantidade;
                            servicos.ServiceTmo = itemServico.UnidadeTempo;
                            servicos.ServiceMoPrice = itemServico.ValorUnitario;
                            // Parts and fixed prices are totals over the whole contact, not per
                            // service. Parts at unit prices 10 and 20 with services at 100 and 50
                            // give every service 30 and 150. The parts total adds unit prices
                            // only, without quantities.
                            servicos.ServicePartsPrice = varPecasSolicitadas.DadosPecas.Sum(x => x.ValorUnitario);
                            servicos.ServiceFixedPrice = varPecasSolicitadas.DadosServico.Sum(x => x.ValorUnitario);
                            servicos.ServiceInfo = "";
                            servicos.DealerServiceCode = itemServico.Servico.ToString();

                            // A service is skipped when an entry whose ServiceCode equals this
                            // service's factory kit code is already listed. Several requested
                            // services of one factory kit therefore produce one entry.
                            if (arrayAuxiliar.ServicosAux.Find(x => x.ServiceCode == resultKit.KitFabrica) == null)
                            {
                                arrayAuxiliar.ServicosAux.Add(servicos);

                            }
                        }

                        // A contact with no requested services is always sent as OTHER_REQUEST.
                        if (varPecasSolicitadas.DadosServico.Count == 0)
                        {
                            envioAgendamento.RoaServiceCode = "OTHER_REQUEST";
                        }

                        // Each collected service is copied into the outgoing shape with
                        // ServiceParts set to null, so no parts are sent per service.
                        foreach (var itemListaServicos in arrayAuxiliar.ServicosAux)
                        {
                            servicoselecionado = new ScheduleServices();
                            servicoselecionado.ServiceCode = itemListaServicos.ServiceCode;
                            servicoselecionado.ServiceType = itemListaServicos.ServiceType;
                            servicoselecionado.ServiceDescription = itemListaServicos.ServiceDescription;
                            servicoselecionado.ServiceTmoRef = itemListaServicos.ServiceTmoRef;
                            servicoselecionado.ServiceTmo = itemListaServicos.ServiceTmo;
                            servicoselecionado.ServiceMoPrice = itemListaServicos.ServiceMoPrice;
                            servicoselecionado.ServicePartsPrice = itemListaServicos.ServicePartsPrice;
                            servicoselecionado.ServiceFixedPrice = itemListaServicos.ServiceFixedPrice;
                            servicoselecionado.ServiceInfo = itemListaServicos.ServiceInfo;
                            servicoselecionado.DealerServiceCode = itemListaServicos.DealerServiceCode;
                            servicoselecionado.ServiceParts = null;
                            envioAgendamento.ScheduleServices.Add(servicoselecionado);
                        }

                        // Facilities are never sent.
                        envioAgendamento.ScheduleFacilities = null;

                        // An empty cancellation reason removes the cancellation block. Otherwise
                        // the status becomes cancelado, and the reason code is the
                        // digital-appointment field of that reason in GER_MOTIVO for the seller's
                        // branch.
                        if (string.IsNullOrEmpty(varAgendamento.MotivoCancelamentoAgenda.ToString()))
                        {
                            envioAgendamento.ReasonCancellation = null;
                        }
                        else
                        {
                            envioAgendamento.StatusSchedule = "cancelado";

                            string sqlCampoLivre = $@"SELECT MOTIVO_DIGITAL_APPOINTMENT 
                                                    FROM GER_MOTIVO 
                                                    WHERE EMPRESA = :empresa
                                                        and REVENDA = :revenda
                                                        and MOTIVO = :motivo";

                            var campoLivre = DbContext.Obter<string>(sqlCampoLivre, new
                            {
                                empresa = itemVendedor.Empresa,
                                revenda = itemVendedor.Revenda,
                                motivo = varAgendamento.MotivoCancelamentoAgenda
                            });

                            envioAgendamento.ReasonCancellation.ReasonCancellationCode = campoLivre;
                        }

                        IRestResponse httpResponse;
                        // Inclusions POST a new scheduling. Updates PATCH the existing one
                        // addressed by ScheduleProtocolReference, which may have been replaced in
                        // the rescheduling block above.
                        if (item.SubtipoEvento == 'I')
                        {
                            method = Method.POST;
                            url = "/dac/dealers/" + dealerCode + "/schedulings";
                        }
                        else
                        {
                            method = Method.PATCH;
                            url = $"{usaUrlDev}/dealers/{dealerCode}/schedulings/{envioAgendamento.ScheduleProtocolReference}";
                        }
                        httpResponse = Requisicao(url, method, envioAgendamento, false);

                        // StatusCode is read from the response body, not from the HTTP status, and
                        // it is the value UpdateEvento stores below.
                        var responsePUT = JsonConvert.DeserializeObject<ResponsePuts>(httpResponse.Content);
                        converteResposta = responsePUT;
                        converteResposta.StatusCode = responsePUT.StatusCode;

                        // The request payload and the response are logged, at warning level for
                        // non-200 replies and at debug level otherwise.
                        SisLogSingleton.GravarLogRequisicaoAsync(new SisLogBaseModel() {Descricao = $"Log de comunicação com a API Lorneren [{url}]",  Empresa=item.Empresa, Revenda=item.Revenda, Processo =EnumListaProcessos.AAP_DIGITAL_APPOINTMENT , Operacao= EnumListaOperacoes.OPE_INCLUSAO}, method,null,JsonConvert.SerializeObject(envioAgendamento), httpResponse,SisLogApoioModulo.MontaMapeamentoSeveridadeUnica(httpResponse.StatusCode != HttpStatusCode.OK? EnumListaSeveridades.AVISO: EnumListaSeveridades.DEBUG));

                        // The reply is collected whether or not the call succeeded.
                        respostas.Add(converteResposta);

                        if (httpResponse.StatusCode == HttpStatusCode.OK)
                        {
                            // On 200 the event is stamped with the body's message, status and
                            // protocol, which removes it from the pending list.
                            UpdateEvento(converteResposta.Message, converteResposta.StatusCode, converteResposta.protocolNumber, item.Empresa, item.Revenda, item.IdEvento, DateTime.Now);

                            #region Reagendamento

                            // A reschedule is completed by a second POST. It creates a new
                            // scheduling with status agendado that references the protocol just
                            // returned. Its result is stored as a new, already-sent SCH/I event,
                            // so it is never pushed again.
                            if (envioAgendamento.StatusSchedule == "reagendado")
                            {
                                envioAgendamento.StatusSchedule = "agendado";
                                envioAgendamento.ScheduleProtocolReference = converteResposta.protocolNumber;
                                method = Method.POST;

                                url = $"{usaUrlDev}/dealers/{dealerCode}/schedulings";

                                httpResponse = Requisicao(url, method, envioAgendamento, false);
                                var resposta = JsonConvert.DeserializeObject<ResponsePuts>(httpResponse.Content);

                                converteResposta = resposta;
                                converteResposta.StatusCode = resposta.StatusCode;

                                // The new event id is the branch's highest ID_EVENTO plus one: 41
                                // gives 42.
                                var eventoMax = RetornaMaximoEvento(item.Empresa, item.Revenda);

                                // The inserted row carries the seller, reception schedule and
                                // contact of this event, plus the protocol and body status of the
                                // second reply. Single quotes in the message become spaces.
                                string sqlinsert = $@"INSERT INTO HON_EVENTO_DIGITAL(EMPRESA, REVENDA, ID_EVENTO, TIPO_EVENTO, SUBTIPO_EVENTO, DTA_INCLUSAO,
                                                VENDEDOR, HORARIO_RECEPCAO, CONTATO, DTA_ENVIO, PROTOCOLO, COD_RETORNO, MENSAGEM)
                                            values(:empresa, :revenda, :idEvento, 'SCH', 'I', :dtaInclusao, :vendedor, :horarioRecepcao, :contato, :dtaEnvio, :protocolo, :codRetorno, :mensagem)";

                                DbContext.Execute(sqlinsert, new
                                {
                                    empresa = item.Empresa,
                                    revenda = item.Revenda,
                                    idEvento = eventoMax.ToInt() + 1,
                                    dtaInclusao = DateTime.Now,
                                    vendedor = itemVendedor.CodigoVendedor,
                                    horarioRecepcao = itemVendedor.HorarioRecepcao,
                                    contato = item.Contato,
                                    dtaEnvio = DateTime.Now,
                                    protocolo = converteResposta.protocolNumber,
                                    codRetorno = converteResposta.StatusCode,
                                    mensagem = converteResposta.Message?.ToString()?.Replace("'", " ")
                                });
                            }

                            #endregion
                        }
                        else
                        {
                            // On failure the stored message is the body's message plus its first
                            // error: "Invalid" with errors ["date"] gives "Invalid - date". The
                            // event is still stamped as sent, so it is not retried on later runs.
                            string mensagem = converteResposta.Message;
                            if (converteResposta != null)
                            {
                                if (!string.IsNullOrEmpty(converteResposta.Message))
                                {
                                    if (converteResposta.Errors.Count > 0)
                                    {
                                        mensagem = mensagem + " - " + converteResposta.Errors[0];
                                    }
                                }
                            }
                            UpdateEvento(mensagem, converteResposta.StatusCode, converteResposta.protocolNumber, item.Empresa, item.Revenda, item.IdEvento, DateTime.Now);
                        }
                    }
                }
            }
            return respostas;
        }

        /// <summary>
        /// Monta requisição de Checkin para Manter Checkin VW da VisualDoc.
        /// </summary>
        /// <returns>ManterCheckinVWResponse</returns>
        public List<ManterCheckinVWResponse> ConsultaPortalLorneren(long dealerCode, int empresa, int revenda, string itensPorPagina)
        {
            // Helper objects are declared once and re-created per schedule. veicResp keeps the
            // latest check-in save response across all three passes, and evCheckin is read by the
            // cancellation pass.
            var checkin = new CheckinOficinaDLLModulo();
            var oficinaContatos = new CheckinOficinaMetodosModulo();
            var notificacao = new PonteRequisicao();
            var convert = new ResponsePuts();
            var GetSchedule = new GetDealerSchedules();
            GetSchedule.dealerSchedules = new List<EnvioAgendamento>();
            var GetSchedule2 = new GetDealerSchedules();
            GetSchedule2.dealerSchedules = new List<EnvioAgendamento>();
            var GetSchedule3 = new GetDealerSchedules();
            GetSchedule3.dealerSchedules = new List<EnvioAgendamento>();
            var requestListaItens = new ManterCheckinVWItemRequest();
            var converteItens = new ManterCheckinVWItemRequest();
            var evCheckin = new ManterCheckinResponseModel();
            var checklistHelper = new ItensChecklistCategoriaRequest();
            var itensChecklistCategoria = new ItemChecklistCategoriaRequest();
            var evidenciaRequest = new EvidenciaRequest();
            var converteSolicitacao = new ManterCheckinVWSolicitacaoRequest();
            var requestHelper = new ManterCheckinVWRequest();
            var json = new List<ManterCheckinVWResponse>();
            var intFatCliente = new FatClienteModulo();
            var manterCliente = new ManterDadosClienteRespostaModel();
            var veiculoRequest = new BuscarVeiculoRequestModel();
            var veiculoResponse = new BuscarVeiculoResponseModel();
            var veicResp = new ManterCheckinVWResponse();

            json = new List<ManterCheckinVWResponse>();

            // The database kind selects the literal date format that CNPUtils.DataHoraPSql writes
            // into the date update of the first pass.
            var dataBaseTipo = DbContext.IsSqlServer() ? "SQLSERVER" : "ORACLE";

            Method metodo;
            var url = "";
            // The branch's page size becomes perPage, and page is fixed at 1, so each of the three
            // passes reads only the first page of results.
            var status = itensPorPagina;
            var pag = "1";

            // The time window starts at the last stored pull time, or at now when the parameter is
            // unset, and ends 180 days ahead.
            DateTime dataUltAgendamento = new HonParametroModulo().ObterParametro<DateTime?>(empresa: empresa, revenda: revenda, parametro: "DTA_ULT_AGENDAMENTO", null) ?? DateTime.Now;

            #region Agendamentos

            DateTime begin = dataUltAgendamento;
            DateTime end = DateTime.Now.AddDays(180);
            string requestTypeNovos = "novo";

            url = $"{usaUrlDev}/dealers/{dealerCode}/schedulings";

            // Dates are written as yyyy-MM-dd HH:mm:ss. Only this first pass sends a time window;
            // the other two filter by status alone.
            url += "?beginDateTime=" + begin.ToString("yyyy-MM-dd HH:mm:ss");
            url += "&endDateTime=" + end.ToString("yyyy-MM-dd HH:mm:ss");

            if (!string.IsNullOrEmpty(requestTypeNovos)) url += "&statusSchedule=" + requestTypeNovos;
            if (!string.IsNullOrEmpty(status)) url += "&perPage=" + status;
            if (!string.IsNullOrEmpty(pag)) url += "&page=" + pag;

            metodo = Method.GET;
            // The pull time is taken before the request and stored right after it, before any
            // schedule is processed. The next run's window therefore starts here whatever happens
            // to the schedules below.
            var dtaAgendamentoRequest = DateTime.Now;
            var response = Requisicao(url, Method.GET, null, false);
            new HonParametroModulo().AtualizaDtaUltAgendamento(empresa, revenda, dtaAgendamentoRequest);
            // StatusCode comes from the body, while the HTTP status and raw body are kept in
            // notificacao.
            var resultado = JsonConvert.DeserializeObject<ResponsePuts>(response.Content);
            convert = resultado;
            convert.StatusCode = resultado.StatusCode;

            notificacao.StatusCode = (int)response.StatusCode;
            notificacao.Content = response.Content;

            SisLogSingleton.GravarLogRequisicaoAsync(new SisLogBaseModel() { Descricao = $"Log de comunicação com a API Lorneren [{url}]", Empresa = empresa, Revenda = revenda, Processo = EnumListaProcessos.AAP_DIGITAL_APPOINTMENT, Operacao = EnumListaOperacoes.OPE_SELECAO }, Method.GET, null, response.Content, response, SisLogApoioModulo.MontaMapeamentoSeveridadeUnica(response.StatusCode != HttpStatusCode.OK ? EnumListaSeveridades.AVISO : EnumListaSeveridades.DEBUG));

            // The same body is parsed again as a list of schedulings. A null result or a null list
            // skips this pass.
            var notif = JsonConvert.DeserializeObject<GetDealerSchedules>(response.Content);

            if (notif?.dealerSchedules != null)
            {
                foreach (var item in notif?.dealerSchedules)
                {
                    // Each schedule is processed in its own try. Any exception is logged under
                    // fixed company 1 and branch 1 with the schedule's protocol, and the loop
                    // moves on to the next schedule.
                    try
                    {
                        requestListaItens = new ManterCheckinVWItemRequest();
                        converteItens = new ManterCheckinVWItemRequest();
                        evCheckin = new ManterCheckinResponseModel();
                        checklistHelper = new ItensChecklistCategoriaRequest();
                        itensChecklistCategoria = new ItemChecklistCategoriaRequest();
                        evidenciaRequest = new EvidenciaRequest();
                        converteSolicitacao = new ManterCheckinVWSolicitacaoRequest();
                        requestHelper = new ManterCheckinVWRequest();
                        intFatCliente = new FatClienteModulo();
                        manterCliente = new ManterDadosClienteRespostaModel();
                        veiculoRequest = new BuscarVeiculoRequestModel();
                        veiculoResponse = new BuscarVeiculoResponseModel();

                        checklistHelper.Itens = new List<ItemChecklistCategoriaRequest>();
                        itensChecklistCategoria.Evidencias = new List<EvidenciaRequest>();
                        converteSolicitacao.Itens = new List<ManterCheckinVWItemRequest>();
                        requestHelper = new ManterCheckinVWRequest();
                        requestHelper.Checkin = new ManterCheckinVWCheckinRequest();
                        requestHelper.Filial = new FilialRequest();
                        requestHelper.Checkin.Cliente = new ClienteRequest();
                        requestHelper.Checkin.VeiculoCliente = new VeiculoRequest();
                        requestHelper.Checkin.Solicitacoes = new List<ManterCheckinVWSolicitacaoRequest>();
                        requestHelper.Checkin.ItensChecklistCategoria = new List<ItensChecklistCategoriaRequest>();
                        requestHelper.Checkin.Evidencias = new List<EvidenciaRequest>();

                        // The branch code is "empresa.revenda": company 1 and branch 2 give "1.2".
                        requestHelper.Filial.CodigoFilial = $"{empresa}.{revenda}";

                        requestHelper.Filial.Bandeira = GerMarcaModulo.ObterMarca(empresa, revenda);

                        var nomeCliente = "";
                        ProcessoDeLogs(empresa, revenda, response.Content, $"Iniciado o processo de busca de vendedor para o documento: {item.ConsultantCode}", metodo, response);

                        // The remote consultant code is matched against the seller's CPF in this
                        // branch. A schedule for an unknown CPF is only logged.
                        string sqlRet = $@"SELECT USUARIO as Usuario, NOME as Nome, VENDEDOR as Vendedor, HORARIO_RECEPCAO as HorarioRecepcao FROM FAT_VENDEDOR WHERE CPF = :cpf AND EMPRESA = :empresa AND REVENDA = :revenda";

                        var usuario = DbContext.Obter<UsuarioGetAux>(sqlRet, new
                        {
                            cpf = item.ConsultantCode,
                            empresa = empresa,
                            revenda = revenda
                        });

                        if (usuario != null)
                        {
                            ProcessoDeLogs(empresa, revenda, usuario, $"Finalizado o processo de busca de vendedor para o documento: {item.ConsultantCode}", metodo, response);

                            int tempoAtendimentoGlobal;
                            if (usuario.HorarioRecepcao != null)
                            {
                                // The service time defaults to 30 minutes. When a reception
                                // schedule row exists, it is the minute component of
                                // TEMPO_ATENDIMENTO: a stored 00:45 gives 45.
                                var horarioRecepcao = RetornaTempoAtendimento(empresa, revenda, usuario.HorarioRecepcao);
                                tempoAtendimentoGlobal = 30;
                                if (horarioRecepcao != null)
                                {
                                    tempoAtendimentoGlobal = horarioRecepcao.TempoAtendimentoValor.Minute;
                                }
                                #region Chamada Insert/Update Atendimento Lorneren

                                // Two passes over one request. Pass 0 inserts in mode I. Pass 1
                                // updates in mode A, using the check-in and agenda codes returned
                                // by pass 0. Solicitacoes built in pass 0 stay on requestHelper
                                // and are sent again in pass 1.
                                for (var i = 0; i < 2; i++)
                                {
                                    converteSolicitacao = new ManterCheckinVWSolicitacaoRequest();

                                    converteSolicitacao.Itens = new List<ManterCheckinVWItemRequest>();
                                    requestHelper.CodigoUsuario = usuario.Usuario.ToString();
                                    if (i == 0)
                                    {
                                        requestHelper.Modo = "I";
                                    }
                                    else
                                    {
                                        requestHelper.Modo = "A";
                                    }
                                    requestHelper.Checkout = "N";
                                    requestHelper.SincronizaInformacoesOrcamento = "N";


                                    if (i == 0)
                                    {
                                        veicResp = new ManterCheckinVWResponse();
                                        requestHelper.Checkin.CodigoCheckin = 0;
                                        requestHelper.Checkin.CodigoAgenda = "";
                                    }
                                    else
                                    {
                                        requestHelper.Checkin.CodigoCheckin = veicResp.CodigoCheckin;
                                        requestHelper.Checkin.CodigoAgenda = veicResp.CodigoAgenda.ToString();
                                    }

                                    // A schedule that references an earlier protocol is mapped
                                    // back to the local contact stored with that protocol. Such
                                    // schedules skip the check-in save below; they only update
                                    // dates and answer the API.
                                    if (!string.IsNullOrEmpty(item.ScheduleProtocolReference))
                                    {
                                        var sqlObtemContatoLorneren = @" SELECT CONTATO FROM HON_EVENTO_DIGITAL WHERE EMPRESA = :empresa and REVENDA = :revenda and PROTOCOLO = :protocolo";

                                        string contatoLorneren = DbContext.Obter<string>(sqlObtemContatoLorneren, new
                                        {
                                            empresa = empresa,
                                            revenda = revenda,
                                            protocolo = item.ScheduleProtocolReference
                                        });

                                        requestHelper.Checkin.CodigoAgenda = contatoLorneren;
                                    }

                                    // The appointment lasts the service time from the remote date:
                                    // 09:00 with 30 minutes ends at 09:30. The check-in receives
                                    // its dates as dd/MM/yyyy HH:mm:ss.
                                    requestHelper.Checkin.DtaInicio = item.DateTimeSchedule.ToDateTime().ToString("dd/MM/yyyy HH:mm:ss");
                                    requestHelper.Checkin.DtaTermino = item.DateTimeSchedule.ToDateTime().AddMinutes(tempoAtendimentoGlobal).ToString("dd/MM/yyyy HH:mm:ss");

                                    requestHelper.Checkin.CodigoTipoVeiculo = 0;

                                    requestHelper.Checkin.CodigoConsultor = usuario.Vendedor;
                                    requestHelper.Checkin.NomeConsultor = usuario.Nome;
                                    requestHelper.Checkin.NumeroPrisma = 0;
                                    requestHelper.Checkin.CorPrisma = "";
                                    requestHelper.Checkin.DataHora = item.DateTimeSchedule.ToDateTime().ToString("dd/MM/yyyy HH:mm:ss");

                                    // The observation is reset to the customer's text on every
                                    // pass, so the vehicle notes appended below appear once per
                                    // save and do not pile up between passes.
                                    requestHelper.Checkin.Observacao = item.CustomerVoice;

                                    requestHelper.Checkin.NivelCombustivel = 0;


                                    // A document longer than 11 characters, such as a 14-digit
                                    // CNPJ, is searched as a legal entity. An 11-digit CPF is
                                    // searched as a person.
                                    var consCliente = new CheckinOficinaMetodosModulo().BuscarClienteCheckin(new BuscarClienteCheckinRequestModel()
                                    {
                                        Cgccpf = item.Customer.CustomerDocument,
                                        Tppessoa = item.Customer.CustomerDocument.Length > 11 ? "J" : "F"
                                    });

                                    // When clients are found, the first match is used. Its code
                                    // also goes into manterCliente, which feeds
                                    // CodigoClienteManter below.
                                    if (consCliente.Cliente.Count > 0)
                                    {
                                        requestHelper.Checkin.Cliente.CodigoCliente = consCliente.Cliente[0].CodigoCliente;
                                        manterCliente.CodigoCliente = consCliente.Cliente[0].CodigoCliente;
                                        requestHelper.Checkin.Cliente.NomeCliente = consCliente.Cliente[0].NomeCliente.ToUpper();
                                        nomeCliente = consCliente.Cliente[0].NomeCliente.ToUpper();
                                        requestHelper.Checkin.Cliente.DDDTelefone = consCliente.Cliente[0].DDDTelefone;
                                        requestHelper.Checkin.Cliente.Telefone = consCliente.Cliente[0].Telefone;
                                        requestHelper.Checkin.Cliente.DDDCelular = consCliente.Cliente[0].DDDCelular;
                                        requestHelper.Checkin.Cliente.Celular = consCliente.Cliente[0].Celular;
                                        requestHelper.Checkin.Cliente.Email = consCliente.Cliente[0].Email;
                                        requestHelper.Checkin.Cliente.Endereco = consCliente.Cliente[0].Endereco;
                                        requestHelper.Checkin.Cliente.Complemento = consCliente.Cliente[0].Complemento;
                                        requestHelper.Checkin.Cliente.Cidade = consCliente.Cliente[0].Cidade;
                                        requestHelper.Checkin.Cliente.Estado = consCliente.Cliente[0].Estado;
                                        requestHelper.Checkin.Cliente.Cep = consCliente.Cliente[0].Cep;
                                        requestHelper.Checkin.Cliente.DataNascimento = consCliente.Cliente[0].DataNascimento;
                                        requestHelper.Checkin.Cliente.Bairro = consCliente.Cliente[0].Bairro;
                                        // The contact form is the company's type-1 entry. When
                                        // none exists, the client's form is left unset and an
                                        // informative log is written.
                                        var sqlContato = $@"select FORMA_CONTATO from CAC_FORMA_CONTATO where EMPRESA = :empresa and TIPO_FORMA_CONTATO = 1";

                                        string contato = DbContext.Obter<string>(sqlContato, new
                                        {
                                            empresa = empresa
                                        });

                                        if (!string.IsNullOrEmpty(contato))
                                        {
                                            requestHelper.Checkin.Cliente.FormaContato = contato.ToInt();
                                        }
                                        else
                                        {
                                            SisLogSingleton.GravarLogAsync(new SisLogBaseModel()
                                            {
                                                Descricao = "Não foi possível encontrar nenhuma forma de contato cadastrada com o tipo WEB/E-MAIL.",
                                                Empresa = empresa,
                                                Revenda = revenda,
                                                Processo = EnumListaProcessos.AAP_DIGITAL_APPOINTMENT,
                                                Operacao = EnumListaOperacoes.OPE_SELECAO
                                            }, EnumListaSeveridades.INFORMATIVO);
                                        }

                                        requestHelper.Checkin.Cliente.Cgccpf = consCliente.Cliente[0].Cgccpf;
                                        requestHelper.Checkin.Cliente.Tppessoa = consCliente.Cliente[0].Tppessoa;
                                        requestHelper.Checkin.Cliente.TipoVia = consCliente.Cliente[0].TipoVia;
                                    }
                                    else
                                    {
                                        var clienteCriar = new ManterDadosClienteModel();
                                        clienteCriar.Cliente = new ClienteManterDadosModel();
                                        clienteCriar.Empresa = empresa;
                                        clienteCriar.Revenda = revenda;
                                        if (i == 0)
                                        {
                                            clienteCriar.Modo = "I";
                                        }
                                        else
                                        {
                                            clienteCriar.Modo = "A";
                                        }
                                        clienteCriar.CodigoUsuario = requestHelper.CodigoUsuario.ToInt();
                                        clienteCriar.Cliente.NomeCliente = item.Customer.CustomerName.ToUpper();
                                        nomeCliente = item.Customer.CustomerName.ToUpper();
                                        clienteCriar.Cliente.DDDTelefone = item.Customer.CustomerPhone.Substring(0, 2);
                                        clienteCriar.Cliente.Telefone = item.Customer.CustomerPhone.Substring(2, 8);
                                        clienteCriar.Cliente.DDDCelular = item.Customer.CustomerCellPhone.Substring(0, 2);
                                        clienteCriar.Cliente.Celular = item.Customer.CustomerCellPhone.Substring(2, 9);
                                        clienteCriar.Cliente.Email = item.Customer.CustomerEmail;

                                        if (item.Customer.CustomerType == "PF")
                                        {
                                            clienteCriar.Cliente.Tppessoa = "F";
                                        }
                                        else
                                        {
                                            clienteCriar.Cliente.Tppessoa = "J";
                                        }

                                        clienteCriar.Cliente.Cgccpf = item.Customer.CustomerDocument;
                                        // State and street type are fixed values for clients
                                        // created here.
                                        clienteCriar.Cliente.Estado = "RS";
                                        clienteCriar.Cliente.TipoVia = "RUA";

                                        ProcessoDeLogs(empresa, revenda, response.Content, $"Iniciado o processo de inclusão de cliente para o documento: {item.Customer.CustomerDocument}", metodo, response);
                                        manterCliente = intFatCliente.ManterDadosCliente(clienteCriar, true);

                                        if (manterCliente != null)
                                        {
                                            ProcessoDeLogs(empresa, revenda, manterCliente, $"Finalizado o processo de inclusão de cliente para o documento: {item.Customer.CustomerDocument}", metodo, response);
                                        }


                                        // Delivery street type and state are cleared for the
                                        // client code held by the creation request.
                                        string sqlClienteUpdate = $@"UPDATE FAT_CLIENTE SET TIPOVIA_ENTREGA = '',
                                                                         UF_ENTREGA = ''
                                                                      where CLIENTE = :cliente";

                                        DbContext.Execute(sqlClienteUpdate, new
                                        {
                                            cliente = clienteCriar.Cliente.CodigoCliente
                                        });
                                    }

                                    // The client code comes from the search result or from the
                                    // creation response, whichever path ran.
                                    requestHelper.Checkin.CodigoClienteManter = manterCliente.CodigoCliente;
                                    requestHelper.Checkin.Quilometragem = item.Customer.CustomerModel.ModelKm;
                                    requestHelper.Checkin.VeiculoCliente.NomeCliente = nomeCliente;
                                    requestHelper.Checkin.VeiculoCliente.CodigoCliente = manterCliente.CodigoCliente;
                                    veiculoRequest.Empresa = empresa;
                                    veiculoRequest.Revenda = revenda;
                                    // The placeholder plate means there is no plate. The vehicle
                                    // search gets an empty plate, and model, year and approximate
                                    // km are added to the observation instead.
                                    if (item.Customer.CustomerModel.ModelPlate == "AAA0001")
                                    {
                                        veiculoRequest.Placa = "";
                                        requestHelper.Checkin.Observacao += $" |Modelo: {item.Customer.CustomerModel.ModelName}, Ano: {item.Customer.CustomerModel.ModelYear}";
                                        if (!string.IsNullOrEmpty(item.Customer.CustomerModel.ModelKm.ToString()))
                                        {
                                            requestHelper.Checkin.Observacao += $", Km aprox: {item.Customer.CustomerModel.ModelKm}";
                                        }
                                    }
                                    else
                                    {
                                        veiculoRequest.Placa = item.Customer.CustomerModel.ModelPlate;
                                    }

                                    veiculoResponse = oficinaContatos.BuscarVeiculo(veiculoRequest);

                                    // A found vehicle fills the check-in's vehicle data. Otherwise
                                    // plate, model, year and km are added to the observation.
                                    if (veiculoResponse.Veiculo != null)
                                    {
                                        requestHelper.Checkin.VeiculoCliente.Chassi = veiculoResponse.Veiculo.Chassi;
                                        requestHelper.Checkin.VeiculoCliente.AnoFabricacao = veiculoResponse.Veiculo.AnoFabricacao;
                                        requestHelper.Checkin.VeiculoCliente.AnoModelo = veiculoResponse.Veiculo.AnoModelo;
                                        requestHelper.Checkin.VeiculoCliente.DataVenda = veiculoResponse.Veiculo.DataVenda;
                                        requestHelper.Checkin.VeiculoCliente.DataUltServico = veiculoResponse.Veiculo.DataUltServico;
                                        requestHelper.Checkin.VeiculoCliente.TipoRevisao = veiculoResponse.Veiculo.TipoRevisao;
                                        requestHelper.Checkin.VeiculoCliente.DescricaoUltimoServico = veiculoResponse.Veiculo.DescricaoUltimoServico;
                                        requestHelper.Checkin.VeiculoCliente.CodigoModelo = veiculoResponse.Veiculo.CodigoModelo;
                                        requestHelper.Checkin.VeiculoCliente.DescricaoModelo = veiculoResponse.Veiculo.DescricaoModelo;
                                        requestHelper.Checkin.VeiculoCliente.Quilometragem = veiculoResponse.Veiculo.Quilometragem;
                                        requestHelper.Checkin.VeiculoCliente.Placa = veiculoResponse.Veiculo.Placa;
                                        requestHelper.Checkin.VeiculoCliente.CorExterna = veiculoResponse.Veiculo.CorExterna;
                                        requestHelper.Checkin.VeiculoCliente.TipoCombustivel = veiculoResponse.Veiculo.TipoCombustivel;
                                    }
                                    else
                                    {
                                        requestHelper.Checkin.Observacao += $" |Placa: {item.Customer.CustomerModel.ModelPlate}, Modelo: {item.Customer.CustomerModel.ModelName}, Ano: {item.Customer.CustomerModel.ModelYear}";
                                        if (!string.IsNullOrEmpty(item.Customer.CustomerModel.ModelKm.ToString()))
                                        {
                                            requestHelper.Checkin.Observacao += $", Km aprox: {item.Customer.CustomerModel.ModelKm}";
                                        }
                                    }

                                    // A kit applies only when its factory code equals the
                                    // schedule's RoaServiceCode and its vehicle model equals the
                                    // remote model name. Its services and parts are then loaded
                                    // for the revision request.
                                    string sqlKitPreco = @"SELECT KIT as Kit,
                                           DES_KIT as DesKit,
                                           PRECO_PECAS as PrecoPecas,
                                           PRECO_SERVICOS as PrecoServico
                                               from PEC_KIT
                                               where EMPRESA = :empresa
                                                 and KIT_ATIVO = 'S'
                                                 and KIT_FABRICA = :kitFabrica
                                                 and MODELO_VEICULO = :modeloVeiculo";


                                    var varKit = DbContext.Obter<KitRoa>(sqlKitPreco, new
                                    {
                                        empresa = empresa,
                                        kitFabrica = item.RoaServiceCode,
                                        modeloVeiculo = item.Customer.CustomerModel.ModelName
                                    });

                                    var listaKit = new List<KitRoaServico>();
                                    var listaKitPecas = new List<KitRoaPecas>();

                                    if (varKit != null)
                                    {

                                        string sqlKitServico = @"SELECT PKS.SERVICO as Servico,
                                                       PKS.KIT as Kit,
                                                       PKS.UNIDADE_TEMPO as UnidadeTempo,
                                                       PKS.VAL_UNITARIO as ValUnitario,
                                                       PKS.PER_DESCONTO as PerDesconto,
														   OM.DES_MAODEOBRA as Descricao
                                                       FROM PEC_KIT_SERVICO PKS inner join OFI_SERVICO OS on (PKS.EMPRESA = OS.EMPRESA AND PKS.SERVICO = OS.SERVICO)
													   inner join OFI_MAODEOBRA OM on (OM.EMPRESA = OS.EMPRESA and OM.MAODEOBRA = OS.MAODEOBRA)
                                                    where PKS.EMPRESA = :empresa
                                                      and PKS.KIT = :kit";

                                        listaKit = DbContext.ObterLista<KitRoaServico>(sqlKitServico, new
                                        {
                                            empresa = empresa,
                                            kit = varKit.Kit
                                        });

                                        string sqlKitPeca = @"SELECT P.KIT as Kit, 
                                             P.ITEM_ESTOQUE as ItemEstoque,
                                             P.QUANTIDADE as Quantidade,
                                             P.VAL_UNITARIO as ValUnitario,
                                             I.DES_ITEM_ESTOQUE as DescItemEstoque
                                             from PEC_PECAS_KIT P
                                             inner join PEC_ITEM_ESTOQUE I ON
                                             (P.EMPRESA = I.EMPRESA and P.ITEM_ESTOQUE = I.ITEM_ESTOQUE)
                                             where P.EMPRESA = :empresa
                                               and KIT = :kit";

                                        listaKitPecas = DbContext.ObterLista<KitRoaPecas>(sqlKitPeca, new
                                        {
                                            empresa = empresa,
                                            kit = varKit.Kit
                                        });
                                    }


                                    // Requests are built only in pass 0, because they stay on
                                    // requestHelper and pass 1 resends them.
                                    if (i == 0)
                                    {

                                        if (item.ScheduleServices != null)
                                        {
                                            foreach (var itemSchedule in item.ScheduleServices)
                                            {
                                                converteSolicitacao = new ManterCheckinVWSolicitacaoRequest();
                                                converteSolicitacao.Itens = new List<ManterCheckinVWItemRequest>();

                                                // The service type codes for revision and
                                                // maintenance come from the dealer's parameter row,
                                                // matched by dealer number. They are read again for
                                                // every service.
                                                string sqlLornerenParametro = $@"SELECT TIPO_SERVICO_DIGITAL_REV as TipoServicoRevisao, TIPO_SERVICO_DIGITAL_MAN as TipoServicoManutencao from HON_PARAMETRO
                                                   where EMPRESA = :empresa
                                                     and REVENDA = :revenda
                                                     and NUMERO_DN = :numeroDn";


                                                var tipoServico = DbContext.Obter<TipoServico>(sqlLornerenParametro, new
                                                {
                                                    empresa = empresa,
                                                    revenda = revenda,
                                                    numeroDn = dealerCode
                                                });

                                                // The service carrying the schedule's ROA code
                                                // becomes a revision with the kit's parts (PCA) and
                                                // services (SRV) when the kit has services. Every
                                                // other service becomes a maintenance request with
                                                // the parts the API sent for it.
                                                if (itemSchedule.ServiceCode == item.RoaServiceCode && listaKit.Count != 0)
                                                {
                                                    converteSolicitacao.CodigoTipoServico = tipoServico.TipoServicoRevisao;
                                                    converteSolicitacao.DescricaoSolicitacao = Encoding.UTF8.GetString(Encoding.GetEncoding("UTF-8").GetBytes($"{itemSchedule.ServiceCode} - {itemSchedule.ServiceType} - {itemSchedule.ServiceDescription}"));

                                                    foreach (var itemPecaKit in listaKitPecas)
                                                    {
                                                        converteItens = new ManterCheckinVWItemRequest();
                                                        converteItens.CodigoItem = itemPecaKit.ItemEstoque.ToString();
                                                        converteItens.DescricaoItem = itemPecaKit.DescItemEstoque;
                                                        converteItens.TipoItem = "PCA";
                                                        converteItens.NroLancamento = 0;
                                                        // Decimal commas become dots: "12,50" turns into
                                                        // "12.50". The same conversion is applied to
                                                        // quantities and totals.
                                                        converteItens.ValorUnitario = itemPecaKit.ValUnitario.ToString().Replace(",", ".");
                                                        converteItens.QuantidadeItem = itemPecaKit.Quantidade.ToString().Replace(",", ".");
                                                        converteItens.CodigoPacote = varKit.Kit.ToString();
                                                        converteItens.TotalItem = itemPecaKit.Quantidade.ToString().Replace(",", ".");
                                                        converteItens.CodigoTipoPublico = false;
                                                        converteSolicitacao.Itens.Add(converteItens);
                                                    }

                                                    foreach (var itemKitServico in listaKit)
                                                    {
                                                        converteItens = new ManterCheckinVWItemRequest();
                                                        converteItens.CodigoItem = itemKitServico.Servico.ToString();
                                                        converteItens.DescricaoItem = itemKitServico.Descricao;
                                                        converteItens.TipoItem = "SRV";
                                                        converteItens.NroLancamento = 0;
                                                        converteItens.ValorUnitario = itemKitServico.ValUnitario.ToString().Replace(",", ".");
                                                        converteItens.QuantidadeItem = itemKitServico.UnidadeTempo.ToString().Replace(",", ".");
                                                        converteItens.CodigoPacote = varKit.Kit.ToString();
                                                        converteItens.TotalItem = itemKitServico.UnidadeTempo.ToString().Replace(",", ".");
                                                        converteItens.CodigoTipoPublico = false;
                                                        converteSolicitacao.Itens.Add(converteItens);
                                                    }
                                                }
                                                else
                                                {
                                                    converteSolicitacao.CodigoTipoServico = tipoServico.TipoServicoManutencao;
                                                    converteSolicitacao.DescricaoSolicitacao = Encoding.UTF8.GetString(Encoding.GetEncoding("UTF-8").GetBytes($"{itemSchedule.ServiceCode} - {itemSchedule.ServiceType} - {itemSchedule.ServiceDescription}"));
                                                    foreach (var itemPartsKit in itemSchedule.ServiceParts)
                                                    {
                                                        converteItens = new ManterCheckinVWItemRequest();
                                                        converteItens.CodigoItem = itemPartsKit.DealerPartCode;
                                                        converteItens.DescricaoItem = "";
                                                        converteItens.TipoItem = "PCA";
                                                        converteItens.NroLancamento = 0;
                                                        converteItens.ValorUnitario = itemPartsKit.DealerPartPrice.ToString().Replace(",", ".");
                                                        converteItens.QuantidadeItem = itemPartsKit.DealerPartAmmount.ToString().Replace(",", ".");
                                                        converteItens.CodigoPacote = "";
                                                        converteItens.TotalItem = itemPartsKit.DealerPartAmmount.ToString().Replace(",", ".");
                                                        converteItens.CodigoTipoPublico = false;
                                                        converteSolicitacao.Itens.Add(converteItens);
                                                    }
                                                }

                                                // Fixed defaults for a new request. The request
                                                // total is the service's fixed price as text.
                                                converteSolicitacao.CodigoSolicitacao = 0;
                                                converteSolicitacao.CodigoSolicitacaoOrigem = 0;
                                                converteSolicitacao.ValorTotal = itemSchedule.ServiceFixedPrice.ToString();
                                                converteSolicitacao.Editavel = false;
                                                converteSolicitacao.CodigoItemChecklist = 0;
                                                converteSolicitacao.Excluida = false;
                                                converteSolicitacao.TipoClassificacao = 0;
                                                converteSolicitacao.CodigoExclusao = 0;
                                                converteSolicitacao.DescricaoExclusao = "";
                                                converteSolicitacao.DataExclusao = "";
                                                converteSolicitacao.Status = "";
                                                converteSolicitacao.ProspectNroCheckin = "";
                                                converteSolicitacao.TipoProspeccao = "";
                                                converteSolicitacao.DiasProspeccao = "";
                                                requestHelper.Checkin.Solicitacoes.Add(converteSolicitacao);
                                            }
                                        }
                                    }
                                    //Checklist não é enviada pela Lorneren.
                                    requestHelper.Checkin.ItensChecklistCategoria = null;
                                    requestHelper.Checkin.Evidencias = null;

                                    #region ManterCheckinVW

                                    ProcessoDeLogs(empresa, revenda, requestHelper, "Iniciando processo de gravação de agendamento.", metodo, response);

                                    // Only schedules without a protocol reference are saved as
                                    // check-ins. Referenced ones go straight to the pass-1
                                    // updates.
                                    if (string.IsNullOrEmpty(item.ScheduleProtocolReference))
                                    {
                                        // Bookings at the same time are allowed so the save does
                                        // not reject the slot. Conflicts are reported afterwards
                                        // by AgendamentoDuplicado instead.
                                        requestHelper.PermiteAgendamentoMesmoHorario = "S";

                                        // The observation is cut to its first 150 characters
                                        // before saving.
                                        requestHelper.Checkin.Observacao = requestHelper.Checkin.Observacao.Length <= 150 ? requestHelper.Checkin.Observacao : requestHelper.Checkin.Observacao.Substring(0, 150);

                                        veicResp = checkin.ManterCheckinVW(requestHelper, true);

                                        // Every save response, from both passes, goes into the
                                        // returned list.
                                        json.Add(veicResp);

                                        if (i == 0)
                                        {
                                            // The conflict check runs only after the inserting
                                            // pass, over the new start and end. On a conflict, an
                                            // internal mail naming the time, contact and seller
                                            // goes to the seller's user.
                                            if (AgendamentoDuplicado(empresa, revenda, requestHelper.Checkin.CodigoConsultor.ToInt(),
                                                   requestHelper.Checkin.DtaInicio.ToDateTime(), requestHelper.Checkin.DtaTermino.ToDateTime()))
                                            {
                                                var codigoUsuario = requestHelper.CodigoUsuario.ToInt();
                                                var profUsuario = requestHelper.CodigoUsuario.ToInt();
                                                var assunto = $@"Lorneren Digital Appointment - Conflito";
                                                var msg = $@"Agendamento realizado no dia {requestHelper.Checkin.DataHora} está conflitando com outro agendamento na mesma data e horario. 
                                                                                Verifique na agenda do consultor e se for necessario realize o reagendamento para outro horario disponivel.
                                                                                Contato: {veicResp.CodigoAgenda} - Vendedor: {requestHelper.Checkin.CodigoConsultor} - {requestHelper.Checkin.NomeConsultor}";

                                                GerMensagemCorreioInterno.GravaMensagem(codigoUsuario, profUsuario, assunto, msg);

                                            }
                                        }

                                        ProcessoDeLogs(empresa, revenda, veicResp, "Finalizado o processo de gravação de agendamento.", metodo, response);
                                    }

                                    #endregion

                                    // After the update pass, the agenda row gets the schedule's
                                    // origin and status AE, the vehicle entry fields are cleared,
                                    // and the observation is stored, null when empty.
                                    if (i == 1)
                                    {

                                        string observacao = null;
                                        if (!string.IsNullOrEmpty(requestHelper.Checkin.Observacao))
                                        {
                                            observacao = requestHelper.Checkin.Observacao;
                                        }

                                        string sqlOrigemDigital = $@"UPDATE OFI_ATENDIMENTO SET ORIGEM_DIGITAL_LORNEREN = :origemDigitalLorneren,
                                                                              STATUS = 'AE',
                                                                              USU_ENTRADA_VEICULO = NULL,
                                                                              DTA_ENTRADA_VEICULO = NULL,
                                                                              OBSERVACAO = :observacao
                                                                WHERE EMPRESA = :empresa
                                                                  AND REVENDA = :revenda
                                                                  AND CONTATO = :contato";

                                        DbContext.Execute(sqlOrigemDigital, new
                                        {
                                            origemDigitalLorneren = item.Origin,
                                            observacao = observacao,
                                            empresa = empresa,
                                            revenda = revenda,
                                            contato = veicResp.CodigoAgenda
                                        });

                                        // The contact gets a fixed description plus the branch's
                                        // contact form and traffic origin read from OFI_PARAMETRO.
                                        string sqlParametro = $@"SELECT FORMA_CONTATO as FormaContato,
                                                        ORIGEM_TRAFEGO as OrigemTrafego
                                                                FROM OFI_PARAMETRO
                                                                where EMPRESA = :empresa
                                                                  and REVENDA = :revenda";

                                        var lornerenParametros = DbContext.Obter<OficinaParametro>(sqlParametro, new
                                        {
                                            empresa = empresa,
                                            revenda = revenda
                                        });

                                        string desContatoLorneren = "CONTATO CRIADO APARTIR DA INTEGRAÇÃO DIGITAL APPOINTMENT COM A LORNEREN.";

                                        string sqlUpdateContato = $@"UPDATE CAC_CONTATO SET 
                                                        DES_CONTATO = :desContato,
                                                        FORMA_CONTATO = :formaContato,
														ORIGEM_TRAFEGO = :origemTrafego
                                                    where EMPRESA = :empresa
                                                      and REVENDA = :revenda
                                                      and CONTATO = :contato";

                                        DbContext.Execute(sqlUpdateContato, new
                                        {
                                            desContato = desContatoLorneren,
                                            formaContato = lornerenParametros.FormaContato,
                                            origemTrafego = lornerenParametros.OrigemTrafego,
                                            empresa = empresa,
                                            revenda = revenda,
                                            contato = veicResp.CodigoAgenda
                                        });

                                        // For a new schedule that references a protocol, the
                                        // contact stored with that protocol gets the new start and
                                        // end. The dates are written as literals in the format of
                                        // the detected database.
                                        if ((item.StatusSchedule == "novo") && (!string.IsNullOrEmpty(item.ScheduleProtocolReference)))
                                        {
                                            string sqlUpdateLornerenEvent = $@"SELECT max(CONTATO) FROM HON_EVENTO_DIGITAL WHERE EMPRESA = :empresa and REVENDA = :revenda and PROTOCOLO = :protocolo";

                                            string contatoLorneren = DbContext.Obter<string>(sqlUpdateLornerenEvent, new
                                            {
                                                empresa = empresa,
                                                revenda = revenda,
                                                protocolo = item.ScheduleProtocolReference
                                            });

                                            string dataHora3 = $"Update OFI_ATENDIMENTO SET DTA_AGENDAMENTO = {CNPUtils.DataHoraPSql(item.DateTimeSchedule.ToDateTime(), dataBaseTipo)}," +
                                                                      $"DTA_TERMINO = {CNPUtils.DataHoraPSql(item.DateTimeSchedule.ToDateTime().AddMinutes(tempoAtendimentoGlobal), dataBaseTipo)}" +
                                                                   $" WHERE EMPRESA = :empresa\n                                                                     AND REVENDA = :revenda\n                                                                     AND CONTATO = :contato";

                                            DbContext.Execute(dataHora3, new
                                            {
                                                empresa = empresa,
                                                revenda = revenda,
                                                contato = contatoLorneren
                                            });
                                        }

                                        // The API is told agendado when the save reported no error
                                        // and returned an agenda code, or when a new schedule
                                        // carries a reference. DealerScheduleCode is the
                                        // referenced contact in the second case and the saved
                                        // agenda code in the first.
                                        if ((veicResp.Resposta != null && veicResp.Resposta.Erro == 0 && !string.IsNullOrEmpty(veicResp.CodigoAgenda.ToString())) || (item.StatusSchedule == "novo" && !string.IsNullOrEmpty(item.ScheduleProtocolReference)))
                                        {
                                            url = $"{usaUrlDev}/dealers/{item.DealerCode}/schedulings/{item.ScheduleProtocol}";

                                            item.StatusSchedule = "agendado";
                                            item.DealerScheduleCode = !string.IsNullOrEmpty(item.ScheduleProtocolReference) ? requestHelper.Checkin.CodigoAgenda : veicResp.CodigoAgenda.ToString();

                                            metodo = Method.PATCH;

                                            ProcessoDeLogs(empresa, revenda, item, "Enviando retorno de requisição para Lorneren status 'agendado'", metodo, response);

                                            response = Requisicao(url, Method.PATCH, item, false);

                                            ProcessoDeLogs(empresa, revenda, response.Content, "Finalizado envio de requisição para Lorneren com status 'agendado'", metodo, response);

                                            // On 200 the returned protocol is stored as a new,
                                            // already-sent SCH/I event for the contact, so later
                                            // passes can map that protocol back to it.
                                            if (response.StatusCode == HttpStatusCode.OK)
                                            {
                                                convert = JsonConvert.DeserializeObject<ResponsePuts>(response.Content);
                                                string eventoMax = RetornaMaximoEvento(empresa, revenda);

                                                string sqlInsertEvento = $@"INSERT INTO HON_EVENTO_DIGITAL(EMPRESA, REVENDA, ID_EVENTO, TIPO_EVENTO, SUBTIPO_EVENTO, DTA_INCLUSAO,
                                                VENDEDOR, HORARIO_RECEPCAO, CONTATO, DTA_ENVIO, PROTOCOLO, COD_RETORNO, MENSAGEM)
                                                values(:empresa, :revenda, :idEvento, 'SCH', 'I', :dtaInclusao, :vendedor, :horarioRecepcao, :contato, :dtaEnvio, :protocolo, :codRetorno, :mensagem)";

                                                DbContext.Execute(sqlInsertEvento, new
                                                {
                                                    empresa = empresa,
                                                    revenda = revenda,
                                                    idEvento = eventoMax.ToInt() + 1,
                                                    dtaInclusao = DateTime.Now,
                                                    vendedor = usuario.Vendedor,
                                                    horarioRecepcao = usuario.HorarioRecepcao,
                                                    contato = !string.IsNullOrEmpty(item.ScheduleProtocolReference) ? requestHelper.Checkin.CodigoAgenda.ToLong() : veicResp.CodigoAgenda,
                                                    dtaEnvio = DateTime.Now,
                                                    protocolo = convert.protocolNumber,
                                                    codRetorno = convert.StatusCode,
                                                    mensagem = convert.Message?.ToString()?.Replace("'", " ")

                                                });
                                            }

                                            SisLogSingleton.GravarLogRequisicaoAsync(new SisLogBaseModel() { Descricao = $"Log de comunicação com a API Lorneren [{url}]", Empresa = empresa, Revenda = revenda, Processo = EnumListaProcessos.AAP_DIGITAL_APPOINTMENT, Operacao = EnumListaOperacoes.OPE_INCLUSAO }, Method.PATCH, null, JsonConvert.SerializeObject(item), response, SisLogApoioModulo.MontaMapeamentoSeveridadeUnica(response.StatusCode != HttpStatusCode.OK ? EnumListaSeveridades.INFORMATIVO : EnumListaSeveridades.DEBUG ));
                                        }
                                        else
                                        {
                                            // A save error is logged with its first message and
                                            // ends the two-pass loop for this schedule.
                                            if ((veicResp.Resposta != null && veicResp.Resposta.Erro > 0))
                                            {
                                                var logToBD = new SisLogBaseModel();
                                                logToBD.Descricao = "Ocorreu um erro na inclusão do agendamento. Contato: " + requestHelper.Checkin.CodigoAgenda + " - Erro: " + veicResp.Resposta.Erro + " - " + veicResp.Resposta.Mensagens[0]?.ToString();
                                                logToBD.Empresa = empresa;
                                                logToBD.Revenda = revenda;
                                                logToBD.Processo = EnumListaProcessos.AAP_DIGITAL_APPOINTMENT;
                                                logToBD.Operacao = EnumListaOperacoes.OPE_INCLUSAO;
                                                SisLogSingleton.GravarLogAsync(logToBD, EnumListaSeveridades.INFORMATIVO);
                                                break;
                                            }


                                        }
                                    }
                                }
                                #endregion
                            }
                            else
                            {
                                // A seller without a weekday reception schedule is not booked;
                                // only an informative log is written.
                                var logToBD = new SisLogBaseModel();
                                logToBD.Descricao = $"Vendedor: {usuario.Nome} não possui um horário de recepção cadastrado na revenda: {empresa}.{revenda}.";
                                logToBD.Empresa = empresa;
                                logToBD.Revenda = revenda;
                                logToBD.Processo = EnumListaProcessos.AAP_DIGITAL_APPOINTMENT;
                                logToBD.Operacao = EnumListaOperacoes.OPE_SELECAO;
                                SisLogSingleton.GravarLogAsync(logToBD, EnumListaSeveridades.INFORMATIVO);
                            }

                        }
                        else
                        {
                            var logToBD = new SisLogBaseModel();
                            logToBD.Descricao = $"O consultor lorneren de código: {item.ConsultantCode}, não está cadastrado no sistema na revenda: {empresa}.{revenda}.";
                            logToBD.Empresa = empresa;
                            logToBD.Revenda = revenda;
                            logToBD.Processo = EnumListaProcessos.AAP_DIGITAL_APPOINTMENT;
                            logToBD.Operacao = EnumListaOperacoes.OPE_SELECAO;
                            SisLogSingleton.GravarLogAsync(logToBD, EnumListaSeveridades.INFORMATIVO);
                        }
                    }
                    catch (Exception ex)
                    {
                        SisLogSingleton.GravarLogExcecaoAsync(new SisLogBaseModel()
                        {
                            Empresa = 1,
                            Revenda = 1,
                            Processo = EnumListaProcessos.AAP_DIGITAL_APPOINTMENT,
                            Operacao = EnumListaOperacoes.OPE_PROCESSAMENTO,
                            Descricao = $"Ocorreu algum erro na hora de gravar o registro 'novo', referente ao protocolo: {item.ScheduleProtocol} "
                        }, ex);
                        continue;
                    }
                }
            }
            #endregion

            #region Agendamentos_Reagendamentos

            // Second pass: rescheduled schedulings, filtered by status only and read from the
            // first page only.
            requestTypeNovos = $"novo_reagendado";

            url = $"{usaUrlDev}/dealers/{dealerCode}/schedulings";

            if (!string.IsNullOrEmpty(requestTypeNovos)) url += "?statusSchedule=" + requestTypeNovos;
            if (!string.IsNullOrEmpty(status)) url += "&perPage=" + status;
            if (!string.IsNullOrEmpty(pag)) url += "&page=" + pag;

            metodo = Method.GET;
            response = Requisicao(url, Method.GET, null, false);
            var respostaReagendamento = JsonConvert.DeserializeObject<ResponsePuts>(response.Content);
            convert = respostaReagendamento;
            convert.StatusCode = respostaReagendamento.StatusCode;


            notificacao.StatusCode = (int)response.StatusCode;
            notificacao.Content = response.Content;

            SisLogSingleton.GravarLogRequisicaoAsync(new SisLogBaseModel() { Descricao = $"Log de comunicação com a API Lorneren [{url}]", Empresa = empresa, Revenda = revenda, Processo = EnumListaProcessos.AAP_DIGITAL_APPOINTMENT, Operacao = EnumListaOperacoes.OPE_ATUALIZACAO }, Method.GET, null, response.Content, response, SisLogApoioModulo.MontaMapeamentoSeveridadeUnica(response.StatusCode != HttpStatusCode.OK ? EnumListaSeveridades.INFORMATIVO : EnumListaSeveridades.DEBUG));

            notif = JsonConvert.DeserializeObject<GetDealerSchedules>(response.Content);

            if (notif.dealerSchedules != null)
            {
                foreach (var item in notif.dealerSchedules)
                {
                    try
                    {
                        // For each reschedule the seller is found by CPF in this branch. A missing
                        // seller only produces a log entry.
                        ProcessoDeLogs(empresa, revenda, response.Content, $"Iniciando processo de dados do vendedor de documento: {item.ConsultantCode}", metodo, response);

                        string sqlVendedor = $@"SELECT HORARIO_RECEPCAO as HorarioRecepcao, VENDEDOR as Vendedor from FAT_VENDEDOR where EMPRESA = :empresa and REVENDA = :revenda and CPF = :cpf";

                        var horarioRecepcao = DbContext.Obter<HorarioVendedor>(sqlVendedor, new
                        {
                            empresa = empresa,
                            revenda = revenda,
                            cpf = item.ConsultantCode
                        });

                        if (horarioRecepcao != null)
                        {

                            ProcessoDeLogs(empresa, revenda, horarioRecepcao, $"Finalizado o processo de dados do vendedor de documento: {item.ConsultantCode}", metodo, response);

                            // The reception schedule id is read through Value. A seller row with a
                            // null id therefore throws, and the catch logs it and skips the
                            // schedule.
                            var horarioRecepcao2 = RetornaTempoAtendimento(empresa, revenda, horarioRecepcao.HorarioRecepcao);

                            if (horarioRecepcao2 != null)
                            {
                                var cconverteSolicitacao = horarioRecepcao2.TempoAtendimentoValor.Minute;
                            }

                            string contatoScheduleLorneren;

                            // The local contact is the schedule's dealer code, unless that code is
                            // empty or "0". In that case the contact is looked up through the
                            // referenced protocol.
                            if (item.DealerScheduleCode == "0" || String.IsNullOrEmpty(item.DealerScheduleCode))
                            {
                                string sqlKitPreco = @" SELECT CONTATO FROM HON_EVENTO_DIGITAL WHERE EMPRESA = :empresa and REVENDA = :revenda and PROTOCOLO = :protocolo";

                                contatoScheduleLorneren = DbContext.Obter<string>(sqlKitPreco, new
                                {
                                    empresa = empresa,
                                    revenda = revenda,
                                    protocolo = item.ScheduleProtocolReference
                                });
                            }
                            else
                            {
                                contatoScheduleLorneren = item.DealerScheduleCode;
                            }

                            // The schedule is sent back to its own protocol with status
                            // reagendado. On 200 a new, already-sent SCH/I event stores the
                            // returned protocol with the contact.
                            url = $"{usaUrlDev}/dealers/{item.DealerCode}/schedulings/{item.ScheduleProtocol}";

                            item.StatusSchedule = "reagendado";

                            metodo = Method.PATCH;

                            ProcessoDeLogs(empresa, revenda, item, "Iniciando processo de requisição de reagendamento lorneren.", metodo, response);

                            response = Requisicao(url, Method.PATCH, item, false);

                            ProcessoDeLogs(empresa, revenda, response.Content, "Finalizado processo de requisição de reagendamento lorneren.", metodo, response);

                            string convertEventoMax = "";
                            if (response.StatusCode == HttpStatusCode.OK)
                            {
                                convert = JsonConvert.DeserializeObject<ResponsePuts>(response.Content);
                                string eventoMax = RetornaMaximoEvento(empresa, revenda);

                                convertEventoMax = $@"INSERT INTO HON_EVENTO_DIGITAL(EMPRESA, REVENDA, ID_EVENTO, TIPO_EVENTO, SUBTIPO_EVENTO, DTA_INCLUSAO,
                                                VENDEDOR, HORARIO_RECEPCAO, CONTATO, DTA_ENVIO, PROTOCOLO, COD_RETORNO, MENSAGEM)
                                            values(:empresa, :revenda, :idEvento, 'SCH', 'I', :dtaInclusao, :vendedor, :horarioRecepcao, :contato, :dtaEnvio, :protocolo, :codRetorno, :mensagem)";

                                DbContext.Execute(convertEventoMax, new
                                {
                                    empresa = empresa,
                                    revenda = revenda,
                                    idEvento = eventoMax.ToInt() + 1,
                                    dtaInclusao = DateTime.Now,
                                    vendedor = horarioRecepcao.Vendedor,
                                    horarioRecepcao = horarioRecepcao.HorarioRecepcao,
                                    contato = contatoScheduleLorneren,
                                    dtaEnvio = DateTime.Now,
                                    protocolo = convert.protocolNumber,
                                    codRetorno = convert.StatusCode,
                                    mensagem = convert.Message?.ToString()?.Replace("'", " ")
                                });
                            }

                            SisLogSingleton.GravarLogRequisicaoAsync(new SisLogBaseModel() { Descricao = $"Log de comunicação com a API Lorneren [{url}]", Empresa = empresa, Revenda = revenda, Processo = EnumListaProcessos.AAP_DIGITAL_APPOINTMENT, Operacao = EnumListaOperacoes.OPE_ATUALIZACAO }, Method.PATCH, null, JsonConvert.SerializeObject(item), response, SisLogApoioModulo.MontaMapeamentoSeveridadeUnica(response.StatusCode != HttpStatusCode.OK ? EnumListaSeveridades.INFORMATIVO : EnumListaSeveridades.DEBUG));
                        }
                        else
                        {
                            var logToBD = new SisLogBaseModel();
                            logToBD.Descricao = $"Consultor Lorneren de código: {item.ConsultantCode}, não possui horário de recepção registrado na revenda: {empresa}.{revenda}.";
                            logToBD.Empresa = empresa;
                            logToBD.Revenda = revenda;
                            logToBD.Processo = EnumListaProcessos.AAP_DIGITAL_APPOINTMENT;
                            logToBD.Operacao = EnumListaOperacoes.OPE_ATUALIZACAO;

                            SisLogSingleton.GravarLogAsync(logToBD, EnumListaSeveridades.INFORMATIVO);
                        }

                    }
                    catch (Exception ex)
                    {
                        SisLogSingleton.GravarLogExcecaoAsync(new SisLogBaseModel()
                        {
                            Empresa = 1,
                            Revenda = 1,
                            Processo = EnumListaProcessos.AAP_DIGITAL_APPOINTMENT,
                            Operacao = EnumListaOperacoes.OPE_PROCESSAMENTO,
                            Descricao = $"Ocorreu algum erro na hora de gravar o registro 'novo_reagendado', referente ao protocolo: {item.ScheduleProtocol} "
                        }, ex);
                        continue;
                    }
                }
            }

            #endregion

            #region Agendamentos_Cancelados

            // Third pass: cancelled schedulings, filtered by status only and read from the first
            // page only.
            requestTypeNovos = $"novo_cancelado";

            url = $"{usaUrlDev}/dealers/{dealerCode}/schedulings";

            if (!string.IsNullOrEmpty(requestTypeNovos)) url += "?statusSchedule=" + requestTypeNovos;
            if (!string.IsNullOrEmpty(status)) url += "&perPage=" + status;
            if (!string.IsNullOrEmpty(pag)) url += "&page=" + pag;

            metodo = Method.GET;
            response = Requisicao(url, Method.GET, null, false);
            var restPutdCancelados = JsonConvert.DeserializeObject<ResponsePuts>(response.Content);
            convert = restPutdCancelados;
            convert.StatusCode = restPutdCancelados.StatusCode;


            notificacao.StatusCode = (int)response.StatusCode;
            notificacao.Content = response.Content;

            SisLogSingleton.GravarLogRequisicaoAsync(new SisLogBaseModel() { Descricao = $"Log de comunicação com a API Lorneren [{url}]", Empresa = empresa, Revenda = revenda, Processo = EnumListaProcessos.AAP_DIGITAL_APPOINTMENT, Operacao = EnumListaOperacoes.OPE_ATUALIZACAO }, Method.GET, null, response.Content, response, SisLogApoioModulo.MontaMapeamentoSeveridadeUnica(response.StatusCode != HttpStatusCode.OK ? EnumListaSeveridades.INFORMATIVO : EnumListaSeveridades.DEBUG));

            notif = JsonConvert.DeserializeObject<GetDealerSchedules>(response.Content);

            if (notif.dealerSchedules != null)
            {
                foreach (var item in notif.dealerSchedules)
                {
                    try
                    {
                        var contatoScheduleLorneren = "";

                        // A schedule with a protocol looks up the contact stored for its
                        // referenced protocol. The schedule's own dealer code still wins when
                        // present.
                        if ((item != null) && (!string.IsNullOrEmpty(item.ScheduleProtocol)))
                        {
                            ProcessoDeLogs(empresa, revenda, response.Content, "Iniciando processo de dados do contato referente ao atendimento de protocolo: " + item.ScheduleProtocol, metodo, response);
                            var listaContatoLorneren = $" SELECT CONTATO FROM HON_EVENTO_DIGITAL WHERE EMPRESA = :empresa and REVENDA = :revenda and PROTOCOLO = :protocolo";

                            contatoScheduleLorneren = DbContext.Obter<string>(listaContatoLorneren, new
                            {
                                empresa = empresa,
                                revenda = revenda,
                                protocolo = item.ScheduleProtocolReference
                            });
                        }

                        if ((!string.IsNullOrEmpty(item.DealerScheduleCode)) || (!string.IsNullOrEmpty(contatoScheduleLorneren)))
                        {
                            ProcessoDeLogs(empresa, revenda, contatoScheduleLorneren, "Finalizado o processo de dados do contato referente ao atendimento de protocolo: " + item.ScheduleProtocol, metodo, response);

                            if (!string.IsNullOrEmpty(item.DealerScheduleCode))
                            {
                                contatoScheduleLorneren = item.DealerScheduleCode;
                            }
                            else if (!string.IsNullOrEmpty(contatoScheduleLorneren))
                            {
                                item.DealerScheduleCode = contatoScheduleLorneren;
                            }

                            // Local cancellation: the contact is closed with today's date, its
                            // workshop programming rows are deleted, and the appointment loses its
                            // dates, with SITUACAO 8, SITUACAO_AGENDAMENTO 'O' and reason 100.
                            // AgendamentoDuplicado ignores SITUACAO 8 rows.
                            string sqlUpdateContato = $@"UPDATE CAC_CONTATO set SITUACAO = 'F',
                                                              DTA_FECHAMENTO = :dtaFechamento
                                                  WHERE EMPRESA = :empresa
                                                    AND REVENDA = :revenda
                                                    AND CONTATO = :contato";


                            DbContext.Execute(sqlUpdateContato, new
                            {
                                dtaFechamento = DateTime.Now.Date,
                                empresa = empresa,
                                revenda = revenda,
                                contato = item.DealerScheduleCode
                            });

                            string sqlDelete = $@"DELETE from OFI_PROGRAMACAO_OFICINA where EMPRESA = :empresa
                                                                                        and REVENDA = :revenda
                                                                                        and CONTATO = :contato";

                            DbContext.Execute(sqlDelete, new
                            {
                                empresa = empresa,
                                revenda = revenda,
                                contato = item.DealerScheduleCode
                            });

                            string sqlUpdate = $@"Update OFI_ATENDIMENTO SET DTA_AGENDAMENTO = null,
                                                                      DTA_TERMINO = null,
                                                                      SITUACAO = 8,
                                                                      SITUACAO_AGENDAMENTO = 'O',
                                                                      MOTIVO_CANCELAMENTO_AGENDA = 100
                                                                   WHERE EMPRESA = :empresa
                                                                     AND REVENDA = :revenda
                                                                     AND CONTATO = :contato";

                            DbContext.Execute(sqlUpdate, new
                            {
                                empresa = empresa,
                                revenda = revenda,
                                contato = item.DealerScheduleCode
                            });

                            // The API is answered only when evCheckin reports error 0. The dealer
                            // code sent back is taken from veicResp, the latest save response of
                            // this method, or a newly built response when no save ran.
                            if (evCheckin.Resposta.Erro == 0)
                            {
                                url = $"{usaUrlDev}/dealers/{item.DealerCode}/schedulings/{item.ScheduleProtocol}";

                                item.StatusSchedule = "cancelado";
                                item.DealerScheduleCode = veicResp.CodigoAgenda.ToString();

                                metodo = Method.PATCH;

                                ProcessoDeLogs(empresa, revenda, response.Content, "Iniciando processo de requisição de cancelamento lorneren.", metodo, response);

                                response = Requisicao(url, Method.PATCH, item, false);

                                ProcessoDeLogs(empresa, revenda, response.Content, "Finalizado o processo de requisição de reagendamento lorneren.", metodo, response);

                                String restConvertEvento = "";

                                if (response.StatusCode == HttpStatusCode.OK)
                                {
                                    // On 200 the seller is looked up by CPF so the new,
                                    // already-sent SCH/I event can store the seller, reception
                                    // schedule, contact and returned protocol.
                                    convert = JsonConvert.DeserializeObject<ResponsePuts>(response.Content);
                                    string eventoMax = RetornaMaximoEvento(empresa, revenda);
                                    string sqlUsuario = $@"SELECT USUARIO as Usuario, NOME as Nome, VENDEDOR as Vendedor, HORARIO_RECEPCAO as HorarioRecepcao FROM FAT_VENDEDOR WHERE CPF = :cpf AND EMPRESA = :empresa AND REVENDA = :revenda";

                                    var usuario = DbContext.Obter<UsuarioGetAux>(sqlUsuario, new
                                    {
                                        cpf = item.ConsultantCode,
                                        empresa = empresa,
                                        revenda = revenda
                                    });

                                    restConvertEvento = $@"INSERT INTO HON_EVENTO_DIGITAL(EMPRESA, REVENDA, ID_EVENTO, TIPO_EVENTO, SUBTIPO_EVENTO, DTA_INCLUSAO,
                                                VENDEDOR, HORARIO_RECEPCAO, CONTATO, DTA_ENVIO, PROTOCOLO, COD_RETORNO, MENSAGEM)
                                            values(:empresa, :revenda, :idEvento, 'SCH', 'I', :dtaInclusao, :vendedor, :horarioRecepcao, :contato, :dtaEnvio, :protocolo, :codRetorno, :mensagem)";

                                    DbContext.Execute(restConvertEvento, new
                                    {
                                        empresa = empresa,
                                        revenda = revenda,
                                        idEvento = eventoMax.ToInt() + 1,
                                        dtaInclusao = DateTime.Now,
                                        vendedor = usuario.Vendedor,
                                        horarioRecepcao = usuario.HorarioRecepcao,
                                        contato = item.DealerScheduleCode,
                                        dtaEnvio = DateTime.Now,
                                        protocolo = convert.protocolNumber,
                                        codRetorno = convert.StatusCode,
                                        mensagem = convert.Message?.ToString()?.Replace("'", " ")
                                    });
                                }

                                SisLogSingleton.GravarLogRequisicaoAsync(new SisLogBaseModel() { Descricao = $"Log de comunicação com a API Lorneren [{url}]", Empresa = empresa, Revenda = revenda, Processo = EnumListaProcessos.AAP_DIGITAL_APPOINTMENT, Operacao = EnumListaOperacoes.OPE_ATUALIZACAO }, Method.PATCH, null, JsonConvert.SerializeObject(item), response, SisLogApoioModulo.MontaMapeamentoSeveridadeUnica(response.StatusCode != HttpStatusCode.OK ? EnumListaSeveridades.INFORMATIVO : EnumListaSeveridades.DEBUG));
                            }
                        }
                        else
                        {
                            var logToBD = new SisLogBaseModel();
                            logToBD.Descricao = $"Agendamento lorneren do consultor de código: {item.ConsultantCode},não possui código de contato na revenda: {empresa}.{revenda}.";
                            logToBD.Empresa = empresa;
                            logToBD.Revenda = revenda;
                            logToBD.Processo = EnumListaProcessos.AAP_DIGITAL_APPOINTMENT;
                            logToBD.Operacao = EnumListaOperacoes.OPE_ATUALIZACAO;

                            SisLogSingleton.GravarLogAsync(logToBD, EnumListaSeveridades.INFORMATIVO);
                        }
                    }
                    catch (Exception ex)
                    {
                        SisLogSingleton.GravarLogExcecaoAsync(new SisLogBaseModel()
                        {
                            Empresa = 1,
                            Revenda = 1,
                            Processo = EnumListaProcessos.AAP_DIGITAL_APPOINTMENT,
                            Operacao = EnumListaOperacoes.OPE_PROCESSAMENTO,
                            Descricao = $"Ocorreu algum erro na hora de gravar o registro 'novo_cancelado', referente ao protocolo: {item.ScheduleProtocol} "
                        }, ex);
                        continue;
                    }
                }
            }

            // Only the check-in save responses from the first pass are returned. The later passes
            // act on the database and the API only.
            return json;
            #endregion


        }

        /// <summary>
        /// Verifica se existe agendamento na mesma hora na revenda.
        /// </summary>
        /// <returns>True or false.</returns>
        private bool AgendamentoDuplicado(int Empresa, int Revenda, int Vendedor, DateTime DataHoraIni, DateTime DataHoraFim)
        {
            // An existing appointment of the same seller overlaps when it starts inside the new
            // range, ends inside it, or spans it. For 09:00–09:30: 09:15–10:00 starts inside,
            // 08:45–09:15 ends inside, 08:30–10:00 spans it. Continuation orders, SITUACAO 8,
            // origins other than 'O' and SITUACAO_AGENDAMENTO other than null or 'C' are ignored.
            string strSql = $@"select count(OAT.EMPRESA) EMPRESA 
                           from OFI_ATENDIMENTO OAT, CAC_CONTATO CC 
                          where OAT.EMPRESA = CC.EMPRESA 
                            and OAT.REVENDA = CC.REVENDA 
                            and OAT.CONTATO = CC.CONTATO 
                            and coalesce(CC.OS_CONTINUACAO,'N') = 'N' 
                            and OAT.EMPRESA = :empresa
                            and OAT.REVENDA = :revenda
                            and OAT.VENDEDOR_AGENDADO = :vendedor
                            and ((OAT.DTA_AGENDAMENTO >= :dataHoraIni and OAT.DTA_AGENDAMENTO < :dataHoraFim) 
                              or (OAT.DTA_TERMINO > :dataHoraIni and OAT.DTA_TERMINO <= :dataHoraFim) 
                              or (OAT.DTA_AGENDAMENTO < :dataHoraIni and OAT.DTA_TERMINO > :dataHoraFim))
                            and (OAT.SITUACAO_AGENDAMENTO is null or OAT.SITUACAO_AGENDAMENTO = 'C') 
                            and OAT.SITUACAO <> 8 
                            and OAT.ORIGEM = 'O'
                            and OAT.VENDEDOR_AGENDADO is not null ";
            // The count must exceed one, so a single matching appointment on its own is not
            // reported as a conflict.
            return DbContext.ObterScalar<int>(sqlCommand: strSql, parameters: new { empresa = Empresa, revenda = Revenda, vendedor = Vendedor, dataHoraIni = DataHoraIni, dataHoraFim = DataHoraFim }) > 1;
        }

        /// <summary>
        /// Intervalo do temporizador para base Lorneren.
        /// </summary>
        /// <returns>Intervalo da Base de Parametros Lorneren.</returns>
        public int RetornaIntervalo()
        {
            // Returns 0 when no parameter row enables the integration. Otherwise it returns the
            // timer interval read from the enabled parameters.
            var intervalo = 0;
            bool permite = PermiteIntegracao();

            if (permite)
            {
                var sqlAllTime = @"SELECT INTERVALO_DIGITAL_APPOINTMENT as IntervaloTemporizador 
                              FROM HON_PARAMETRO 
                             where UTILIZA_DIGITAL_APPOINTMENT = 'S'";

                intervalo = DbContext.ObterScalar<int>(sqlCommand: sqlAllTime);

            }
            return intervalo;
        }

        /// <summary>
        /// True as soon as any parameter row holds 'S'. An empty table, or rows without 'S', give
        /// false.
        /// </summary>
        public bool PermiteIntegracao()
        {
            var sqlAtivo = @"SELECT UTILIZA_DIGITAL_APPOINTMENT from HON_PARAMETRO";

            var utilizaIntegracao = DbContext.ObterLista<String>(sqlCommand: sqlAtivo);

            foreach (var item in utilizaIntegracao)
            {
                if (item == "S") return true;
            }

            return false;
        }

        #region Select's
        /// <summary>
        /// carrega no array dos parametros da revenda da HON_EVENTO_DIGITAL.
        /// </summary>
        /// <returns>List<LornerenRequest></returns>
        public List<LornerenRequest> LornerenRequest()
        {
            // Pending events are those never sent (DTA_ENVIO null) of branches with the
            // integration enabled. Each row is joined with its branch parameters and ordered by
            // ID_EVENTO. UpdateEvento and CadastroRevenda's update remove rows from this list by
            // setting the send date.
            var sqlSelect = @"SELECT D.EMPRESA as Empresa,
                                D.REVENDA as Revenda,
                                D.ID_EVENTO as IdEvento,
                                D.TIPO_EVENTO as TipoEvento,
                                D.SUBTIPO_EVENTO as SubtipoEvento,
                                D.DTA_INCLUSAO as DataInclusao,
                                D.VENDEDOR as Vendedor,
                                D.HORARIO_RECEPCAO as HorarioRecepcao,
                                D.CONTATO as Contato,
                                D.DTA_ENVIO as DataEnvio,
                                D.STATUS_EVENTO as StatusEvento,
                                D.PROTOCOLO as Protocolo,
                                D.COD_RETORNO as CodRetorno,
                                D.MENSAGEM as Mensagem,
                                P.UTILIZA_DIGITAL_APPOINTMENT as UtilizaIntegracao,
                                P.URL_WEBHOOK as UrlWebhook,
                                P.ITENS_POR_PAGINA as ItensPorPagina,
                                P.PRECO_DIGITAL_APPOINTMENT as PrecoDigital,
                                P.USUARIOS_NOTIF_WEBHOOK as UsuariosNotifWebhook,
                                P.NUMERO_DN as NumeroDealer
                            from HON_EVENTO_DIGITAL d inner join HON_PARAMETRO P on (d.EMPRESA = p.EMPRESA and d.REVENDA = p.REVENDA)
                                where D.DTA_ENVIO is null
                                  and P.UTILIZA_DIGITAL_APPOINTMENT = 'S' 
                                ORDER BY D.ID_EVENTO";
            return DbContext.ObterLista<LornerenRequest>(sqlCommand: sqlSelect);
        }

        /// <summary>
        /// carrega no array dos parametros dos vendedores.
        /// </summary>
        /// <returns>List<FatVendedor></returns>
        public List<FatVendedor> VendedorRequest(string vendedor, int empresa, int revenda, bool cargaInicial = false)
        {
            // Returns only sellers that belong to a department identified 'O', have a weekday
            // reception schedule and have a linked user. The e-mail comes from that user record.
            var sqlVendedorRetorno = @"SELECT V.EMPRESA as Empresa, 
                                    V.REVENDA as Revenda, 
                                    V.APARECE_DIGITAL_APPOINTMENT as ApareceDigitalAppointment, 
                                    V.ATIVO as Ativo,
                                    V.NOME as Nome,                      
                                    V.CPF as Cpf,
                                    V.USUARIO as Usuario,
                                    V.HORARIO_RECEPCAO as HorarioRecepcao,
                                    V.HORARIO_RECEPCAO_SABADO as HorarioRecepcaoSabado,
                                    V.VENDEDOR as CodigoVendedor,
                                    U.EMAIL as Email
                               FROM FAT_VENDEDOR V
                                inner join GER_USUARIO U on V.USUARIO = U.USUARIO
                                inner join GER_DEPARTAMENTO DP on (DP.EMPRESA = V.EMPRESA and DP.REVENDA = V.REVENDA and DP.DEPARTAMENTO = V.DEPARTAMENTO)
                                where DP.IDENTIFICACAO = 'O'
                                  AND V.HORARIO_RECEPCAO is not null
                                  AND V.EMPRESA = :empresa
                                  AND V.REVENDA = :revenda";

            // cargaInicial drops the seller filter and returns every such seller of the branch.
            // Callers set it when the event has no seller code.
            if (!cargaInicial)
            {
                sqlVendedorRetorno += " and V.VENDEDOR = :vendedor";
            }

            return DbContext.ObterLista<FatVendedor>(sqlCommand: sqlVendedorRetorno
                                                     , parameters: new { empresa = empresa, revenda = revenda, vendedor = vendedor });
        }

        private DadosAgendamento SQLDadosAgendamento(int empresa, int revenda, long? contato)
        {
            // Client, document and vehicle data of one appointment. Documents, follow-up sheet,
            // model and family are left-joined, so any of their fields may be null. The e-mail
            // prefers the home address over the work one.
            var strSql = $@"SELECT FC.CLIENTE as Cliente,
                                FC.NOME as NomeCliente,
                                FC.FISJUR as TipoCliente,
                                FPF.CPF as CPF,
                                FPJ.CGC as CNPJ,
                                COALESCE(FC.E_MAIL_CASA, FC.E_MAIL_TRABALHO) Email,
                                FC.DDD_CELULAR as DddCelular,
                                FC.CELULAR as Celular,
                                FC.DDD_TELEFONE as DddTelefone,
                                FC.TELEFONE as Telefone,
                                VM.FAMILIA as Familia,
                                VF.DES_FAMILIA as DesFamilia,
                                VM.MODELO as Modelo,
                                VM.DES_MODELO as DesModelo,
                                OFS.ANO_MODELO as AnoModelo,
                                OFS.ANO_FABRICACAO as AnoFabricacao,
                                OFS.VERSAO as Versao,
                                OFS.KM_ATUAL as KmAtual,
                                OFS.PLACA as Placa,
								OA.DTA_AGENDAMENTO as DtaAgendamento,
                                OA.OBSERVACAO as Observacao,
                                OA.MOTIVO_CANCELAMENTO_AGENDA as MotivoCancelamentoAgenda
                                from OFI_ATENDIMENTO OA
                                inner join CAC_CONTATO CC on (OA.EMPRESA = CC.EMPRESA and
                                OA.REVENDA = CC.REVENDA and
                                OA.CONTATO = CC.CONTATO)
                                inner join FAT_CLIENTE FC on (CC.CLIENTE = FC.CLIENTE)
                                left join FAT_PESSOA_FISICA FPF on (FPF.CLIENTE = FC.CLIENTE)
                                left join FAT_PESSOA_JURIDICA FPJ on (FPJ.CLIENTE = FC.CLIENTE)
                                left join OFI_FICHA_SEGUIMENTO OFS on (OA.CHASSI = OFS.CHASSI)
                                left join VEI_MODELO VM on (OFS.EMPRESA = VM.EMPRESA and
                                OFS.MODELO = VM.MODELO)
                                left join VEI_FAMILIA VF on (VM.EMPRESA = VF.EMPRESA and
                                VM.FAMILIA = VF.FAMILIA)

                                where OA.EMPRESA = :empresa
                                  and OA.REVENDA = :revenda
                                  and OA.CONTATO = :contato";



            return DbContext.Obter<DadosAgendamento>(strSql, new
            {
                empresa,
                revenda,
                contato
            });
        }

        private DadosServicoPecas SQLPecasSolicitadas(int empresa, int revenda, long contato)
        {

            // Collects the contact's requested parts, its requested services with their time unit,
            // and its service order numbers into three lists. Each list is empty, not null, when
            // nothing matches.
            var consultaServicos2 = new DadosServicoPecas();
            var pecasSolicitadas = new PecasSolicitadas();
            var solicitacaoServico = new ServicoSolicitado();
            var implementaOS = new OrdemServicoAux();
            consultaServicos2.DadosPecas = new List<PecasSolicitadas>();
            consultaServicos2.DadosServico = new List<ServicoSolicitado>();
            consultaServicos2.DadosOS = new List<OrdemServicoAux>();

            string sqlPecas = @"SELECT ITEM_ESTOQUE as ItemEstoque,
                                QUANTIDADE as Quantidade,
                                VAL_UNITARIO as ValorUnitario
                           FROM OFI_PECA_SOLICITADA
                          WHERE EMPRESA = :empresa
                            AND REVENDA = :revenda
                            AND CONTATO = :contato";


            foreach (var item in DbContext.ObterLista<PecasSolicitadas>(sqlPecas, new
            {
                empresa,
                revenda,
                contato
            }))
            {
                pecasSolicitadas = new PecasSolicitadas();
                pecasSolicitadas.ItemEstoque = item.ItemEstoque;
                pecasSolicitadas.Quantidade = item.Quantidade;
                pecasSolicitadas.ValorUnitario = item.ValorUnitario;
                consultaServicos2.DadosPecas.Add(pecasSolicitadas);
            }
            string sqlServico = @"SELECT OSS.SERVICO as Servico,
                                       OSS.QUANTIDADE as Quantidade,
                                       OSS.VAL_UNITARIO as ValorUnitario,
                                       OSS.KIT as Kit,
                                       OSS.DESCRICAO as Descricao,
                                       OS.UNIDADE_TEMPO as UnidadeTempo
                                  FROM OFI_SERVICO_SOLICITADO OSS
                            inner join OFI_SERVICO OS on (OSS.EMPRESA = OS.EMPRESA and
                                                          OSS.SERVICO = OS.SERVICO) 
                                 where OSS.EMPRESA = :empresa
                                   and OSS.REVENDA = :revenda
                                   and OSS.CONTATO = :contato";



            foreach (var item in DbContext.ObterLista<ServicoSolicitado>(sqlServico, new
            {
                empresa,
                revenda,
                contato
            }))
            {
                solicitacaoServico = new ServicoSolicitado();
                solicitacaoServico.Servico = item.Servico;
                solicitacaoServico.Quantidade = item.Quantidade;
                solicitacaoServico.ValorUnitario = item.ValorUnitario;
                solicitacaoServico.Kit = item.Kit;
                solicitacaoServico.Descricao = item.Descricao;
                solicitacaoServico.UnidadeTempo = item.UnidadeTempo;
                consultaServicos2.DadosServico.Add(solicitacaoServico);
            }

            string sqlOS = @"SELECT NRO_OS as NroOs from OFI_ORDEM_SERVICO 
                            where EMPRESA = :empresa and REVENDA = :revenda and CONTATO = :contato";


            foreach (var item in base.DbContext.ObterLista<OrdemServicoAux>(sqlOS, new { empresa, revenda, contato }))
            {
                implementaOS = new OrdemServicoAux();
                implementaOS.NroOs = item.NroOs;
                consultaServicos2.DadosOS.Add(implementaOS);
            }

            return consultaServicos2;
        }

        private Protocolo SqlAuxWebHook(int empresa, int revenda, long idEvento)
        {
            // Reads the protocol stored for one event row. The ordering by send date only matters
            // when several rows share the event key.
            string sqlLorneren = @"SELECT PROTOCOLO as protocolNumber
                                FROM HON_EVENTO_DIGITAL 
                               WHERE EMPRESA = :empresa
                                 and REVENDA = :revenda
                                 and ID_EVENTO = :idEvento
                                 order by DTA_ENVIO desc";

            return base.DbContext.Obter<Protocolo>(sqlLorneren, new { empresa, revenda, idEvento });
        }

        private TempoAtendimento RetornaTempoAtendimento(int empresa, int revenda, int? horarioRecepcao)
        {
            // Service time of one reception schedule. The id must not be null, because Value
            // throws otherwise.
            string sqlVendedor = @"select TEMPO_ATENDIMENTO as TempoAtendimentoValor
                                                from OFI_HORARIO_RECEPCAO
                                                WHERE EMPRESA = :empresa
                                                  and REVENDA = :revenda
                                                  and HORARIO_RECEPCAO = :horarioRecepcao";

            return base.DbContext.Obter<TempoAtendimento>(sqlVendedor, new { empresa, revenda, horarioRecepcao = horarioRecepcao.Value });
        }

        /// <summary>
        /// Update do Post de Agendamentos Lorneren.
        /// </summary>
        private void UpdateEvento(string mensagem, int statusCode, string protocolo, int empresa, int revenda, int idEvento, DateTime dtaEnvio)
        {
            // Stamps an event as sent with its message and status. The protocol column is written
            // only when a protocol is given, so an empty reply keeps any earlier protocol.
            string sqlUpdate = @" UPDATE HON_EVENTO_DIGITAL SET DTA_ENVIO = :dtaEnvio,
                                                                MENSAGEM = :mensagem,
                                                                COD_RETORNO = :codRetorno ";
            if (!string.IsNullOrEmpty(protocolo)) sqlUpdate += ", PROTOCOLO = :protocolo";
            sqlUpdate += @"  WHERE EMPRESA = :empresa
                                    and REVENDA = :revenda
                                    and ID_EVENTO = :idEvento";

            // Single quotes in the message are turned into spaces before it is stored, and a null
            // message is stored as null.
            DbContext.Execute(sqlUpdate, new
            {
                dtaEnvio = dtaEnvio,
                mensagem = mensagem != null ? mensagem.ToString()?.Replace("'", " ") : null,
                codRetorno = statusCode,
                protocolo = protocolo,
                empresa = empresa,
                revenda = revenda,
                idEvento = idEvento
            });
        }

        /// <summary>
        /// Retorna Maximo ID_EVENTO da HON_EVENTO_DIGITAL.
        /// </summary>
        /// <returns>"idMaximo"</returns>
        private string RetornaMaximoEvento(int empresa, int revenda)
        {
            // Highest event id of the branch, returned as text. Callers convert it and add one to
            // number the next row they insert.
            string sqlSelect = "SELECT MAX(ID_EVENTO) FROM HON_EVENTO_DIGITAL where EMPRESA = :empresa and REVENDA = :revenda";
            return DbContext.Obter<string>(sqlSelect, new { empresa = empresa, revenda = revenda });
        }

        private void ProcessoDeLogs(int empresa, int revenda, object json, string frase, Method metodo, IRestResponse response)
        {
            // Any non-null value is serialized to JSON, so a string argument such as a response
            // body is logged as a quoted JSON string.
            object envioJson = json;

            if (json != null)
            {
                envioJson = JsonConvert.SerializeObject(json);
            }

            // Without a response, a synchronous debug log with only the description is written.
            // With one, the request log gets the serialized payload and the response at debug
            // level.
            if (response == null)
            {
                SisLogSingleton.GravarLog(new SisLogBaseModel() { Descricao = frase ?? "", Empresa = empresa, Revenda = revenda, Processo = EnumListaProcessos.AAP_DIGITAL_APPOINTMENT, Operacao = EnumListaOperacoes.OPE_INCLUSAO }, EnumListaSeveridades.DEBUG);
            }
            else
            {
                SisLogSingleton.GravarLogRequisicaoAsync(new SisLogBaseModel() { Descricao = frase ?? "", Empresa = empresa, Revenda = revenda, Processo = EnumListaProcessos.AAP_DIGITAL_APPOINTMENT, Operacao = EnumListaOperacoes.OPE_INCLUSAO }, metodo, null, (string)envioJson, response, SisLogApoioModulo.MontaMapeamentoSeveridadeUnica(EnumListaSeveridades.DEBUG));
            }
        }
        #endregion
    }
}
