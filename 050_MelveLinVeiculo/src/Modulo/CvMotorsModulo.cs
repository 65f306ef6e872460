using MelveLin.DTO.Models.Veiculo;
using MelveLin.Infra.Modulos;
using Newtonsoft.Json.Linq;
using RestSharp;
using RestSharp.Authenticators;
using System;

namespace MelveLin.Veiculo.Modulo
{
    /// <summary>
    /// Client of the VMotors (CV Motors) web API that the used-vehicle appraisals are sent to; the
    /// address, access code and key are the VEI_PARAMETRO fields WebVmotorsApi, AcessoVmotors and
    /// ChaveVmotors.
    /// </summary>
    public class CvMotorsModulo : BaseModulo
    {
        /// <summary>
        /// Asks the API's authorization route (urlAutorizacao, the API address plus
        /// "/authorization") for an access token, presenting the access code and key as basic
        /// credentials. UltimoRetorno is the raw reply; Result the token it carries
        /// (access_token/token), or the HTTP status when there is none.
        /// </summary>
        public ObtemAutorizacaoResult ObtemAutorizacao(string acesso, string chave, string urlAutorizacao)
        {
            var client = new RestClient(urlAutorizacao)
            {
                Authenticator = new HttpBasicAuthenticator(acesso, chave)
            };
            var request = new RestRequest(Method.POST);
            request.AddHeader("Accept", "application/json");

            IRestResponse response = client.Execute(request);
            if (response.ErrorException != null)
                throw response.ErrorException;

            return new ObtemAutorizacaoResult
            {
                UltimoRetorno = response.Content,
                Result = LerToken(response.Content) ?? $"{(int)response.StatusCode} {response.StatusDescription}"
            };
        }

        private static string LerToken(string conteudo)
        {
            try
            {
                var json = JObject.Parse(conteudo);
                return (string)(json["access_token"] ?? json["token"] ?? json["accessToken"]);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
