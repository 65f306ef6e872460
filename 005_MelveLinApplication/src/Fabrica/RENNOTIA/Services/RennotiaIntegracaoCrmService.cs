/*
 * Obtains an OAuth2 client-credentials token from the CRM and builds authorized REST requests with
 * it. ObterRestRequestAuthorized reads the company and dealer credentials with ObterCredenciais,
 * passes them to ObterToken and returns a request carrying the Authorization and Accept headers.
 * ValidarToken runs ObterToken on credentials supplied directly. No token is kept between calls,
 * so every authorized request first costs one token POST.
 */
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using Newtonsoft.Json;
using RestSharp;
using System.Net;

namespace MelveLin.Application.Fabrica.RENNOTIA.Services
{
    /// <summary>
    /// Autenticação na API de CRM da RENNOTIA (OAuth2 client credentials): os dados de acesso
    /// ficam em RENNOTIA_PARAMETRO (CRM_ACCESS_TOKEN_URL, CRM_REQUEST_SCOPE, CRM_CLIENT_ID,
    /// CRM_CLIENT_SECRET) e o token obtido vai no cabeçalho Authorization das requisições.
    /// </summary>
    public class RennotiaIntegracaoCrmService : BaseModulo
    {
        /// <summary>
        /// The parameterless constructor leaves the context to the base class. The other shares the
        /// caller's context, as the import services do.
        /// </summary>
        public RennotiaIntegracaoCrmService() : base() { }

        public RennotiaIntegracaoCrmService(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// Valida as credenciais informadas na tela de parâmetros pedindo um token à RENNOTIA
        /// </summary>
        public string ValidarToken(RennotiaParametroValidarTokenModel request)
        {
            // The credentials come straight from the request rather than RENNOTIA_PARAMETRO, so
            // values can be tested before they are saved.
            var token = this.ObterToken(request);

            return $"Token obtido com sucesso. Tipo: {token.TokenType}, expira em {token.ExpiresIn} segundos.";
        }

        /// <summary>
        /// Cria a requisição REST com o token de acesso da empresa / revenda
        /// </summary>
        public RestRequest ObterRestRequestAuthorized(int empresa, int revenda, Method metodoHttp)
        {
            var credenciais = this.ObterCredenciais(empresa, revenda);
            // A fresh token is requested on every call, so one import run makes a token POST and
            // then the data GET.
            var token = this.ObterToken(credenciais);

            var request = new RestRequest(metodoHttp);
            // A blank token_type falls back to Bearer, so the header always has the form scheme,
            // space, token.
            request.AddHeader("Authorization", $"{(string.IsNullOrWhiteSpace(token.TokenType) ? "Bearer" : token.TokenType)} {token.AccessToken}");
            request.AddHeader("Accept", "application/json");

            return request;
        }

        private RennotiaParametroValidarTokenModel ObterCredenciais(int empresa, int revenda)
        {
            string sql = @"SELECT P.EMPRESA Empresa,
                                  P.REVENDA Revenda,
                                  P.CRM_ACCESS_TOKEN_URL CrmAccessTokenUrl,
                                  P.CRM_REQUEST_SCOPE CrmRequestScope,
                                  P.CRM_CLIENT_ID CrmClientId,
                                  P.CRM_CLIENT_SECRET CrmClientSecret
                           FROM RENNOTIA_PARAMETRO P
                           WHERE P.EMPRESA = :Empresa AND P.REVENDA = :Revenda";

            // Empresa and Revenda bind to the :Empresa and :Revenda placeholders. A null result is
            // turned into a message telling the user to register the parameters.
            var credenciais = DbContext.Obter<RennotiaParametroValidarTokenModel>(sql, new { Empresa = empresa, Revenda = revenda });

            if (credenciais == null)
            {
                throw new BeltaroParametrosRequestInvalidos($"Parâmetros da RENNOTIA não cadastrados para a empresa {empresa} / revenda {revenda}. Acesse Fábrica RENNOTIA => Parâmetros.");
            }

            return credenciais;
        }

        private TokenCrmResponse ObterToken(RennotiaParametroValidarTokenModel credenciais)
        {
            // URL, client id and secret are required and scope is optional. The ?. also covers a
            // null credentials object.
            if (string.IsNullOrWhiteSpace(credenciais?.CrmAccessTokenUrl)
                || string.IsNullOrWhiteSpace(credenciais.CrmClientId)
                || string.IsNullOrWhiteSpace(credenciais.CrmClientSecret))
            {
                throw new BeltaroParametrosRequestInvalidos("URL do token, Client Id e Client Secret do CRM não definidos. Acesse Fábrica RENNOTIA => Parâmetros.");
            }

            var client = new RestClient(credenciais.CrmAccessTokenUrl) { Timeout = -1 };
            var request = new RestRequest(Method.POST);
            request.AddHeader("Content-Type", "application/x-www-form-urlencoded");
            // With POST these parameters are sent form-encoded in the body, matching the content
            // type set above.
            request.AddParameter("grant_type", "client_credentials");
            request.AddParameter("client_id", credenciais.CrmClientId);
            request.AddParameter("client_secret", credenciais.CrmClientSecret);

            if (!string.IsNullOrWhiteSpace(credenciais.CrmRequestScope))
            {
                request.AddParameter("scope", credenciais.CrmRequestScope);
            }

            var response = client.Execute(request);

            if (response.StatusCode != HttpStatusCode.OK)
            {
                // Content ?? ErrorMessage reports the transport error text when no body arrived.
                throw new BeltaroParametrosRequestInvalidos($"Falha ao obter o token do CRM da RENNOTIA: {response.StatusCode} {response.Content ?? response.ErrorMessage}");
            }

            // Newtonsoft is used here, with JsonProperty mapping the snake_case fields. A missing
            // expires_in leaves ExpiresIn at 0.
            var token = JsonConvert.DeserializeObject<TokenCrmResponse>(response.Content);

            // A 200 response without an access_token is still treated as a failure.
            if (string.IsNullOrWhiteSpace(token?.AccessToken))
            {
                throw new BeltaroParametrosRequestInvalidos("A RENNOTIA não retornou o token de acesso do CRM.");
            }

            return token;
        }

        private class TokenCrmResponse
        {
            [JsonProperty("access_token")]
            public string AccessToken { get; set; }

            [JsonProperty("token_type")]
            public string TokenType { get; set; }

            [JsonProperty("expires_in")]
            public int ExpiresIn { get; set; }
        }
    }
}
