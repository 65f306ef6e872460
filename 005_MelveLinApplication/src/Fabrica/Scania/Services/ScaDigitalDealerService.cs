using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RestSharp;
using System;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    /// <summary>
    /// HTTP client of the maker's Digital Dealer (DD) REST API, shared by the work order, job,
    /// labour, part and tag services. The API address (URL_API_DD), the token address
    /// (URL_TOKEN_DD), its user and password (USUARIO_TOKEN_DD, SENHA_TOKEN_DD) and the
    /// organization (ORGANIZACAO_ID_DD) come from the branch's SCA_PARAMETRO row.
    /// Resources are addressed as organizations/{organizacao}/workorders/{workOrderId}/jobs/{jobId}/
    /// labours|parts/{id}; bodies and answers are JSON, and a created resource answers with its "id".
    /// </summary>
    public abstract class ScaDigitalDealerService : BaseModulo
    {
        protected ScaDigitalDealerService(IMelveLinDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// Bearer token of the DD API: OAuth2 password grant on URL_TOKEN_DD.
        /// </summary>
        protected string ObterTokenDigitalDealer(ScaParametroModel param)
        {
            if (string.IsNullOrEmpty(param.UrlTokenDd) || string.IsNullOrEmpty(param.UsuarioTokenDd) || string.IsNullOrEmpty(param.SenhaTokenDd))
                throw new BeltaroException("Parâmetros de token do Digital Dealer não informados (SCA_PARAMETRO).");

            var client = new RestClient(param.UrlTokenDd);
            var request = new RestRequest(Method.POST);
            request.AddHeader("Content-Type", "application/x-www-form-urlencoded");
            request.AddParameter("grant_type", "password");
            request.AddParameter("username", param.UsuarioTokenDd);
            request.AddParameter("password", param.SenhaTokenDd);

            var response = client.Execute(request);
            if (!response.IsSuccessful)
                throw new BeltaroException("Erro ao obter token do Digital Dealer: " + (response.ErrorMessage ?? response.Content));

            return JObject.Parse(response.Content).Value<string>("access_token");
        }

        /// <summary>
        /// Sends one call to the DD API and returns the answer's body; an answer other than 2xx
        /// throws with the status and the body, so the queue row is marked as failed.
        /// </summary>
        protected string EnviaDigitalDealer(ScaParametroModel param, Method metodo, string recurso, object corpo = null)
        {
            if (string.IsNullOrEmpty(param.UrlApiDd))
                throw new BeltaroException("URL da API do Digital Dealer não informada (SCA_PARAMETRO.URL_API_DD).");

            var client = new RestClient(param.UrlApiDd.TrimEnd('/'));
            var request = new RestRequest("organizations/" + param.OrganizacaoIdDd + "/" + recurso, metodo);
            request.AddHeader("Authorization", "Bearer " + ObterTokenDigitalDealer(param));
            request.AddHeader("Accept", "application/json");
            if (corpo != null)
                request.AddParameter("application/json", JsonConvert.SerializeObject(corpo), ParameterType.RequestBody);

            var response = client.Execute(request);
            if (!response.IsSuccessful)
                throw new BeltaroException("Digital Dealer " + metodo + " " + recurso + ": " + (int)response.StatusCode + " " + (response.ErrorMessage ?? response.Content));

            return response.Content;
        }

        /// <summary>
        /// The "id" of the resource the DD API created.
        /// </summary>
        protected static string IdCriado(string resposta)
        {
            if (string.IsNullOrEmpty(resposta))
                return null;
            return JObject.Parse(resposta).Value<string>("id");
        }

        protected static string Obrigatorio(string id, string descricao, long sequencia)
        {
            if (string.IsNullOrEmpty(id))
                throw new BeltaroException(descricao + " do Digital Dealer não encontrado para a sequência " + sequencia + ".");
            return id;
        }
    }
}
