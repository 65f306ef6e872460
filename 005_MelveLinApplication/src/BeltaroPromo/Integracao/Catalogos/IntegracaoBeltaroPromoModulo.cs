using MelveLin.DTO.Models.BeltaroPromo;
using MelveLin.DTO.Models.BeltaroPromo.Request;
using MelveLin.DTO.Models.BeltaroPromo.Response;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using Newtonsoft.Json;
using RestSharp;
using System;

namespace MelveLin.Application.BeltaroPromo.Integracao.Catalogos
{
    /// <summary>
    /// Sends the catalogs of one company to the promotions platform (GER_PARAMETRO_BELTARO_PROMO
    /// URL_WEBSERVICE), with the token of the password grant of the company's user, client and
    /// scope. The token is kept while it lasts and shared by the batches sent at once.
    /// </summary>
    public class IntegracaoBeltaroPromoModulo : BaseModulo
    {
        // Path of the token request under URL_WEBSERVICE: made out, no file shows it.
        private const string TOKEN_URL = "/oauth/token";

        private readonly GerParametroBeltaroPromoModel parametros;
        private readonly object bloqueioToken = new object();
        private TokenBeltaroPromoModel token;

        public IntegracaoBeltaroPromoModulo(ExportacaoBaseRequest request)
        {
            parametros = new GerParametroBeltaroPromoModulo(DbContext).ObterRegistro(request.Empresa);

            if (string.IsNullOrWhiteSpace(parametros?.UrlWebservice))
                throw new BeltaroException("URL do webservice do Beltaro Promo não informada para a empresa " + request.Empresa + ".", 412);
        }

        /// <summary>
        /// POST of one batch of a catalog to the platform; the platform's answer is returned, and a
        /// refusal raises its status and description.
        /// </summary>
        public BeltaroPromoResponseModel ExportarCatalogosBeltaroPromo<T>(RequestBaseModel<T> requestBody, ExportacaoBaseRequest request, string url)
        {
            var tokenAtual = ObterToken();

            var client = new RestClient(parametros.UrlWebservice.TrimEnd('/') + url);
            var restRequest = new RestRequest(Method.POST);
            restRequest.AddHeader("Authorization", (string.IsNullOrWhiteSpace(tokenAtual.TokenType) ? "Bearer" : tokenAtual.TokenType) + " " + tokenAtual.AccessToken);
            restRequest.AddParameter("application/json", JsonConvert.SerializeObject(requestBody), ParameterType.RequestBody);
            var response = client.Execute(restRequest);

            var retorno = string.IsNullOrWhiteSpace(response.Content) ? null : JsonConvert.DeserializeObject<BeltaroPromoResponseModel>(response.Content);

            if (!response.IsSuccessful)
                throw new BeltaroException($"Beltaro Promo (empresa {request.Empresa}): {(int)response.StatusCode} - {retorno?.Description ?? response.ErrorMessage ?? response.StatusDescription}", 412);

            return retorno ?? new BeltaroPromoResponseModel { Status = (int)response.StatusCode };
        }

        private TokenBeltaroPromoModel ObterToken()
        {
            lock (bloqueioToken)
            {
                if (token != null && token.UltimaAtualizacao.AddSeconds(token.ExpiresIn) > DateTime.Now)
                    return token;

                var corpo = new TokenBeltaroPromoBodyRequest
                {
                    UserName = parametros.UserName,
                    Password = parametros.Password,
                    Scope = parametros.Scope
                };

                var client = new RestClient(parametros.UrlWebservice.TrimEnd('/') + TOKEN_URL);
                var restRequest = new RestRequest(Method.POST);
                restRequest.AddHeader("Authorization", "Basic " + Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(parametros.ClientId + ":")));
                restRequest.AddParameter("application/json", JsonConvert.SerializeObject(corpo), ParameterType.RequestBody);
                var response = client.Execute(restRequest);

                if (!response.IsSuccessful)
                    throw new BeltaroException($"Beltaro Promo: falha ao obter o token ({(int)response.StatusCode} - {response.ErrorMessage ?? response.StatusDescription}).", 412);

                token = JsonConvert.DeserializeObject<TokenBeltaroPromoModel>(response.Content ?? "");
                token.UltimaAtualizacao = DateTime.Now;

                return token;
            }
        }
    }
}
