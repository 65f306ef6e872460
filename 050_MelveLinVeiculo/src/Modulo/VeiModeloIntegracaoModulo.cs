using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Infra;
using MelveLin.Infra.Modulos;
using Newtonsoft.Json;
using RestSharp;
using System.Diagnostics;
using System.Net;

namespace MelveLin.Veiculo.Modulo
{
    /// <summary>
    /// Access to the integration bus (barramento de integração) that keeps the model links
    /// (IntegracaoCredereBarramento) and receives the Credere sale tickets: it hands out the
    /// bearer token the bus calls carry.
    /// </summary>
    public class VeiModeloIntegracaoModulo : BaseModulo
    {
        /// <summary>
        /// conexao.dat tags: the bus address (without it, the host the ticket calls name) and the
        /// user and password the token is asked for (without them, LOGINPADRAO / SENHAPADRAO).
        /// </summary>
        public const string TagUrlBarramento = "URL_BARRAMENTO_INTEGRACAO";
        public const string TagUsuarioBarramento = "USUARIO_BARRAMENTO_INTEGRACAO";
        public const string TagSenhaBarramento = "SENHA_BARRAMENTO_INTEGRACAO";
        private const string UrlBarramentoPadrao = "http://barramento-integracao.example:8082";

        /// <summary>
        /// Posts the credentials (ObterTokenRequest: userName, password) to the bus's token route and
        /// returns its answer; a refused login or an answer without a token is an error.
        /// </summary>
        public ObterTokenResult ObterToken()
        {
            var url = ConexaoDatModelFactory.TagConexaoDatParam(TagUrlBarramento);
            var credenciais = new ObterTokenRequest
            {
                UserName = ConexaoDatModelFactory.TagConexaoDatParam(TagUsuarioBarramento) ?? ConexaoDat?.LoginPadrao,
                Password = ConexaoDatModelFactory.TagConexaoDatParam(TagSenhaBarramento) ?? ConexaoDat?.SenhaPadrao
            };

            var client = new RestClient((string.IsNullOrWhiteSpace(url) ? UrlBarramentoPadrao : url).TrimEnd('/') + "/api/Login/ObterToken");
            client.Timeout = -1;
            var request = new RestRequest(Method.POST);
            request.AddHeader("Content-Type", "application/json");
            request.AddParameter("application/json", JsonConvert.SerializeObject(credenciais), ParameterType.RequestBody);

            IRestResponse response = client.Execute(request);
            if (response.StatusCode != HttpStatusCode.OK)
                throw new BeltaroException($"Barramento de integração: falha ao obter token ({(int)response.StatusCode}) {response.ErrorMessage ?? response.Content}", new StackTrace(true), 412);

            var token = JsonConvert.DeserializeObject<ObterTokenResult>(response.Content);
            if (token == null || !token.Authenticated || string.IsNullOrEmpty(token.AccessToken))
                throw new BeltaroException($"Barramento de integração: token não concedido. {token?.Message}", new StackTrace(true), 412);

            return token;
        }
    }
}
