/*
 * Sends a stored sales proposal to an external API and reads one back, using the settings in the
 * inherited parametros object. EnviarPropostaAPI validates its inputs and serializes the proposal
 * model built by VeiPropostaModulo. It passes that JSON to RequestsModulo.SalvarJsonLog, sends it
 * with PATCH, then stores the returned Id on the proposal row through GravarIdAPI and, when
 * logging is enabled, records the exchange through GravarMonitorLogs. BuscarPropostaAPI issues a
 * GET for one proposal id. Both public methods first store the bearer token in Token so
 * GravarMonitorLogs can pass it to HeadersLog.
 */
using System;
using System.Collections.Generic;
using SaleForceZalvirioProposal_cModel;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Models.SisLog;
using MelveLin.SisLog.Modulo;
using MelveLin.Veiculo.Modulo;
using Newtonsoft.Json;
using Requests.Modulo;
using RestSharp;

namespace APISalesForceHyundaiProposal_CModulo
{

    public class SaleForceHyundaiProposal_cModulo : SalesForceHyundai
    {
        private string Token;
        /// <summary>
        /// Passes empresa and revenda to the base class and also assigns them to Empresa and
        /// Revenda, which the other methods later parse as integers.
        /// </summary>
        public SaleForceHyundaiProposal_cModulo(string empresa,string revenda) : base(empresa,revenda) { 
            Empresa = empresa;
            Revenda = revenda;
        }
        /// <summary>
        /// Returns a plain message when validation fails; otherwise returns a JSON-like string
        /// wrapping the response status description and raw body. The checks run in order: proposal
        /// id, then token, then the ApiIntegradorAtiva flag, which must be exactly "S".
        /// </summary>
        public string EnviarPropostaAPI(string token,string idProposta)
        {
            Token = token;
            if(string.IsNullOrEmpty(idProposta)){
                return"Id da proposta, não informado";
            }
            if(string.IsNullOrEmpty(token)){
                return"Token de acesso, não informado";
            }
            if (parametros.ApiIntegradorAtiva != "S"){
                return "Integração não habilitada, habilitar em Apollo > Veículos > Parâmetros > aba Proposta ";
            }
            RequestsModulo request = new RequestsModulo();
            VeiPropostaModulo propostaModulo = new VeiPropostaModulo();

            // Empresa, Revenda and idProposta must be integer strings, because int.Parse throws
            // FormatException before any request is made. A null model serializes to the text
            // "null", which the next check treats as a proposal that may not be sent.
            string JsonBody = JsonConvert.SerializeObject(propostaModulo.GetModeloPropostaSalesForce(int.Parse(Empresa), int.Parse(Revenda), int.Parse(idProposta)));

            if(JsonBody != "null")
            {
                request.SalvarJsonLog(JsonBody, int.Parse(Empresa), int.Parse(Revenda));
                Dictionary<string, string> _headers = new Dictionary<string, string>();
                Dictionary<string, string> _body = new Dictionary<string, string>();

                _headers.Add("Authorization", "Bearer " + token);
                _headers.Add("Content-Type", "application/json; charset=utf-8");
                _headers.Add("Cookie", "CookieConsentPolicy=0:1; LSKey-c$CookieConsentPolicy=0:1");

                // The body dictionary stays empty, so only the serialized JSON goes in the request
                // body, and the URL is ApiIntegradorUrl with no id appended.
                IRestResponse response = request.ExecutarRequisicao(parametros.ApiIntegradorUrl, RestSharp.Method.PATCH, _headers, _body, JsonBody);
                try
                {
                    // Deserializing the response and saving the Id share one try block. A non-JSON
                    // or empty body, or a failure while storing the id, goes to the catch, which
                    // logs the error and returns its message with the raw response.
                    RetornoApiSalesForce retornoAPI = JsonConvert.DeserializeObject<RetornoApiSalesForce>(response.Content);

                    GravarIdAPI(retornoAPI.Id, int.Parse(idProposta), int.Parse(Empresa), int.Parse(Revenda));

                    if (parametros.ApiIntegradorLogAtivo == "S")
                    {
                        GravarMonitorLogs((int)response.StatusCode, JsonBody, response.Content, "Integração da proposta: " + idProposta);
                    }
                }
                catch (Exception e)
                {
                    SisLogSingleton.GravarLogExcecaoAsync(RegistroLog("Erro ao integrar a proposta " + idProposta + " Mensagem do servidor: " + response.Content, Convert.ToInt32(Empresa), Convert.ToInt32(Revenda)), e);
                    return "{ \"StatusDescription\": \"" + response.StatusDescription + "\", \"erro\" : \"" + e.Message + "\",  \"Retorno\" : " + response.Content + "}";
                }

                // response.Content is embedded without quotes as the Retorno value, so the caller
                // receives the server body inside this wrapper exactly as it arrived.
                return "{ \"StatusDescription\": \"" + response.StatusDescription + "\",  \"Retorno\" : " + response.Content + "}";
            }
            else
            {
                // This branch logs with status 500 whether or not ApiIntegradorLogAtivo is "S".
                GravarMonitorLogs(500, "", "Não encontrado, Não é permitido transmitir proposta de venda direta", "proposta: " + idProposta);
                return "{ \"StatusDescription\": \"Valor não encontrado  \",  \"Retorno\" :\" Não é permitido transmitir proposta de venda direta \" }";
            }
        }

        /// <summary>
        /// Reads the proposal's current row, with ID_INTEGRACAO defaulting to a single space when
        /// it is null. It builds a record carrying pIDApi and hands the old and new records to
        /// GravarIDIntegracao.
        /// </summary>
        private void GravarIdAPI(string pIDApi,int proposta,int empresa,int revenda)
        {
            var sqlProposta = $@"select VP.EMPRESA,
                                  VP.REVENDA,
                                  VP.PROPOSTA,
                                  COALESCE(VP.ID_INTEGRACAO,' ') AS ID_INTEGRACAO
                           from VEI_PROPOSTA VP
                          where VP.EMPRESA = {empresa}
                            and VP.REVENDA = {revenda}
                            and VP.PROPOSTA = {proposta}";

            var regOld = DbContext.Obter<VeiPropostaIntegraAPI>(sqlProposta);

            var regNovo = new VeiPropostaIntegraAPI() { 
                Empresa = empresa,
                Revenda = revenda,
                Proposta = proposta,
                IdIntegracao = pIDApi
            };

             new VeiPropostaModulo().GravarIDIntegracao(regOld,regNovo);
        }

        /// <summary>
        /// Unlike the send path, this method does not check ApiIntegradorAtiva, does not parse
        /// idProposta and does not log. The id is appended to the configured URL after a slash, as
        /// given.
        /// </summary>
        public string BuscarPropostaAPI(string idProposta, string token )
        {
            Token = token;
            if (string.IsNullOrEmpty(idProposta))
            {
                return "ID da proposta, não informado";
            }

            if (string.IsNullOrEmpty(token))
            {
                return "Token de acesso, não informado";
            }

            RequestsModulo request = new RequestsModulo();

            Dictionary<string, string> _headers = new Dictionary<string, string>();
            Dictionary<string, string> _body = new Dictionary<string, string>();

            _headers.Add("Authorization", "Bearer " + token);
            _headers.Add("Content-Type", "application/json");
            _headers.Add("Cookie", "CookieConsentPolicy=0:1; LSKey-c$CookieConsentPolicy=0:1");

            IRestResponse response = request.ExecutarRequisicao(parametros.ApiIntegradorUrl + "/" + idProposta, RestSharp.Method.GET, _headers, _body);

            return "{ \"StatusDescription\": \"" + response.StatusDescription + "\",  \"Retorno\" : " + response.Content + "}";

        }
        
        /// <summary>
        /// Records the method as POST and the configured base URL whatever request produced the
        /// log, and uses the Monitoramento severity.
        /// </summary>
        private void GravarMonitorLogs(int StatusCode, string JsonBody, string Content, string Desc)
        {
            SisLogSingleton.GravarLogRequisicaoAsync(
               RegistroLog(Desc, Convert.ToInt32(Empresa), Convert.ToInt32(Revenda)),
               RestSharp.Method.POST,
               HeadersLog(Token),
               StatusCode,
               parametros.ApiIntegradorUrl,
               JsonBody,
               Content,
               EnumListaSeveridades.Monitoramento
           );
        }
    }
}
