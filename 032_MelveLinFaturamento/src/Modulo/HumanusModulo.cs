/*
 * Calls the HR service's REST endpoints to delete and import movements, authenticating requests
 * with a token obtained from the service. ExcluirMovimento and ImportarMovimento first load the
 * URL and credentials for the given empresa and revenda into prHumanus. ReqHumanus then builds
 * each request and, through ObterToken, either reuses the cached token or fetches a new one. Token
 * fetch and validation build their own requests without the Authorization header.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;
using RestSharp;
using System.Linq;

namespace MelveLin.Faturamento.Modulo
{
    /// <summary>
    /// Client for an HR service. The token is cached per thread and per set of credentials.
    /// </summary>
    public class HumanusModulo
    {
        /// <summary>
        /// Being thread-static, this starts as null on each thread, and a token fetched on one
        /// thread is never seen by another.
        /// </summary>
        [System.ThreadStatic]
        private static string token;
        [System.ThreadStatic]
        private static string tokenChave;
        /// <summary>
        /// Must be set before ReqHumanus or ObterToken runs, since both read the URL and
        /// credentials from it; the two public operations assign it first.
        /// </summary>
        private ParamsHumanus prHumanus;
        public RestRequest ReqHumanus(Method method, bool addBearer = true)
        {
            var request = new RestRequest(method);
            request.AddHeader("Cache-Control", "no-cache");
            request.AddHeader("Accept", "application/json");
            request.AddHeader("Content-Type", "application/json-patch+json");
            // The authentication and validation calls pass false, because adding the header there
            // would call ObterToken again from inside itself.
            if (addBearer)
            {
                request.AddHeader("Authorization", "Bearer " + ObterToken());
            }
            return request;
        }
        public string ObterToken()
        {
            // The cache key joins URL, alias and user name; the password is not part of it.
            var chave = $"{prHumanus.UrlModulo}|{prHumanus.AliasName}|{prHumanus.UserName}";
            // A cached token is reused only after the service confirms it, so each request served
            // from the cache still costs one validation call.
            if (tokenChave == chave && TokenValido(token))
            {
                return token;
            }

            var request = ReqHumanus(Method.POST, false);
            request.AddJsonBody(JsonConvert.SerializeObject(new AutenticarUsuarioDto(prHumanus.AliasName, prHumanus.UserName, prHumanus.Password)));
            var client = new RestClient($"{prHumanus.UrlModulo}/Autenticacao/Autenticacao/Token") { Timeout = -1 };
            IRestResponse response = client.Execute(request);
            if (!response.IsSuccessful)
            {
                throw new BeltaroException(response.ErrorMessage, null, (int)response.StatusCode);
            }

            // The body is a JSON string literal, so deserializing it to string removes the
            // surrounding quotes.
            token = JsonConvert.DeserializeObject<string>(response.Content);
            tokenChave = chave;
            return token;
        }
        public bool TokenValido(string token)
        {
            if (token == null)
                return false;
            var request = ReqHumanus(Method.GET, false);
            // The token travels in the query string of the validation URL; a null token returns
            // false without any call.
            var client = new RestClient($"{prHumanus.UrlModulo}/Autenticacao/Validacao/Token?token={token}") { Timeout = -1 };
            IRestResponse response = client.Execute(request);
            if (!response.IsSuccessful)
            {
                return false;
            }

            return Enumerable.Range(200, 299).Contains((int)response.StatusCode);
        }
        public bool ExcluirMovimento(ExcluirMovimento excluirMovimento, int empresa, int revenda)
        {
            prHumanus = new GerRevendaModulo().RetornaParamsHumanus(empresa, revenda);
            var request = ReqHumanus(Method.DELETE);
            var client = new RestClient($"{prHumanus.UrlModulo}/REMUNERACAO/movimento/v1/excluir?identificadorProcesso={excluirMovimento.IdentificacaoProcesso}") { Timeout = -1 };
            IRestResponse response = client.Execute(request);
            if (!response.IsSuccessful)
            {
                // Failure is reported as false instead of an exception.
                return false;
            }

            return Enumerable.Range(200, 299).Contains((int)response.StatusCode);
        }
        public string ImportarMovimento(ImportarMovimentoInputModel importarMovimento, int empresa, int revenda)
        {
            prHumanus = new GerRevendaModulo().RetornaParamsHumanus(empresa, revenda);
            var request = ReqHumanus(Method.POST);
            request.AddJsonBody(JsonConvert.SerializeObject(importarMovimento));
            var client = new RestClient($"{prHumanus.UrlModulo}/REMUNERACAO/movimento/v1/importar_movimento") { Timeout = -1 };
            IRestResponse response = client.Execute(request);
            if (!response.IsSuccessful)
            {
                // A failed import with a non-blank body returns that body as the result, just as a
                // success does; only a blank body raises an exception carrying the transport error
                // message and status.
                if (!response.Content.Trim().IsNullOrEmpty())
                    return response.Content;
                else
                    throw new BeltaroException(response.ErrorMessage, null, (int)response.StatusCode);
            }
            return response.Content;
        }
    }
}
