using MelveLin.DTO.Models.Recapagem;
using MelveLin.ExceptionManager;
using Newtonsoft.Json;
using RestSharp;
using RestSharp.Authenticators;
using System;
using System.Collections.Generic;
using System.Net;

namespace MelveLin.Recapagem.Modulos
{
    /// <summary>
    /// Cliente REST do serviço da AlvoDor (recapagem). O endereço vem de
    /// JUN_PARAMETRO.URL_SERVICO e as credenciais (autenticação básica) de USUARIO_ALVODOR e
    /// SENHA_ALVODOR; corpo e respostas em JSON. Uma resposta sem sucesso vira BeltaroException
    /// com o status e o conteúdo devolvidos pelo serviço.
    /// </summary>
    public class JunIntegracaoRestModulo
    {
        private const int TimeoutMilissegundos = 120000;

        /// <summary>
        /// Envia o objeto ao recurso (POST) e devolve a resposta.
        /// </summary>
        public T IntegracaoPost<T>(JunParametroModel parametros, string recurso, object corpo)
        {
            RestRequest request = CriaRequisicao(recurso, Method.POST);
            request.AddParameter("application/json", JsonConvert.SerializeObject(corpo), ParameterType.RequestBody);
            return Executa<T>(parametros, request);
        }

        /// <summary>
        /// Lista do recurso (GET); lista vazia quando o serviço não devolve nada.
        /// </summary>
        public List<T> IntegracaoGetLista<T>(JunParametroModel parametros, string recurso)
        {
            return Executa<List<T>>(parametros, CriaRequisicao(recurso, Method.GET)) ?? new List<T>();
        }

        /// <summary>
        /// Confirma no serviço o recebimento de um registro (PUT sem corpo) e devolve a resposta.
        /// </summary>
        public T IntegracaoConfirmacaoPut<T>(JunParametroModel parametros, string recurso)
        {
            return Executa<T>(parametros, CriaRequisicao(recurso, Method.PUT));
        }

        private static RestRequest CriaRequisicao(string recurso, Method metodo)
        {
            RestRequest request = new RestRequest(recurso, metodo)
            {
                Timeout = TimeoutMilissegundos
            };
            request.AddHeader("Accept", "application/json");
            return request;
        }

        private static T Executa<T>(JunParametroModel parametros, RestRequest request)
        {
            if (parametros == null || string.IsNullOrWhiteSpace(parametros.UrlServico))
            {
                throw new BeltaroException("Endereço do serviço da AlvoDor não parametrizado (JUN_PARAMETRO.URL_SERVICO).", statusCode: 412);
            }

            RestClient client = new RestClient(MontaUrlBase(parametros.UrlServico));
            if (!string.IsNullOrEmpty(parametros.UsuarioAlvodor))
            {
                client.Authenticator = new HttpBasicAuthenticator(parametros.UsuarioAlvodor, parametros.SenhaAlvodor ?? string.Empty);
            }

            IRestResponse response = client.Execute(request);

            if (response.ErrorException != null && response.StatusCode == 0)
            {
                throw new BeltaroException($"Falha de comunicação com o serviço da AlvoDor ({client.BaseUrl}{request.Resource}): {response.ErrorMessage}");
            }

            if (!IsSucesso(response.StatusCode))
            {
                throw new BeltaroException($"O serviço da AlvoDor respondeu {(int)response.StatusCode} ({response.StatusCode}) em {request.Method} {request.Resource}: {response.Content}");
            }

            return string.IsNullOrWhiteSpace(response.Content) ? default : JsonConvert.DeserializeObject<T>(response.Content);
        }

        /// <summary>
        /// Endereço base sem a barra final, para os recursos ("/item", "/pedido"...) se juntarem a
        /// ele sem barra dupla.
        /// </summary>
        public static string MontaUrlBase(string urlServico)
        {
            return urlServico.Trim().TrimEnd('/');
        }

        public static bool IsSucesso(HttpStatusCode status)
        {
            int codigo = (int)status;
            return codigo >= 200 && codigo < 300;
        }
    }
}
