/*
 * Calls a token-protected web service: each POST first gets a client-credentials token, then sends
 * the request with that token and turns the JSON reply into the caller's type. Connection
 * parameters are read once per instance and cached. One HttpClient per instance serves both the
 * token call and the data call, so each step rewrites its Accept and Authorization headers. Auth
 * must run before BaseRequest, because BaseRequest replaces Auth's Basic credentials with the
 * token and also sets the URL prefix the request is built from.
 */
using MelveLin.Fabrica.Ixrano.Modulos;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania.IntegracaoSiconNet;
using MelveLin.DTO.Results.Fabrica.Scania.IntegracaoSiconNet;
using MelveLin.ExceptionManager;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using MelveLin.Utils;
using MelveLin.Fabrica.Scania.Modulos;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    public class ScaIntegracaoSiconNetBase
    {
        /// <summary>
        /// Created on first use by HttpClientInstance and reused by every call on this instance;
        /// its default headers are state that each step overwrites.
        /// </summary>
        private HttpClient httpClient;
        /// <summary>
        /// Scheme, host and path of the base URL, with no query or fragment; it is set by
        /// BaseRequest and must be set before the request URL is built.
        /// </summary>
        private string defaultPrefix;
        /// <summary>
        /// Parameters cached by ObterParametros for the lifetime of the instance.
        /// </summary>
        private ScaApiVeiculosModel apiVeiculosParametros;

        /// <summary>
        /// Método para consumir requests autenticados do tipo POST
        /// </summary>
        protected async Task<Response> SendAuthenticatedPostRequest<Filter, Response>(ScaIntegracaoSiconNetRequest<Filter> filtro, string path, HttpContent formData = null)
        {
            try
            {
                // The token comes first. Errors other than URI, null-argument or HTTP ones pass
                // through without the translations below, such as the 400 raised by
                // ObterParametros.
                ScaIntegracaoSiconNetAutenticacaoResult scaRespostaSucessoToken = await Auth(filtro.Identificador);

                // A token reply that deserializes to null, such as the JSON literal null, is
                // reported as a 401 login failure.
                if (scaRespostaSucessoToken == null)
                {
                    throw new BeltaroException("Falha ao autenticar com o webservice!", null, 401);
                }

                HttpClient httpClient = BaseRequest(filtro.Identificador, scaRespostaSucessoToken);

                var queryString = ConvertToQueryString(filtro.ApiVeiculosFiltro);
                // The result is an absolute URL, so the client's BaseAddress plays no part here; a
                // prefix ending in /api, path /veiculos and query ?placa=AB%201 give
                // .../api/veiculos?placa=AB%201.
                string url = defaultPrefix + path + queryString;

                HttpResponseMessage response = await httpClient.PostAsync(url, formData);
                // A non-success status throws HttpRequestException, which the catch below rewraps
                // as a 500 with its message.
                response.EnsureSuccessStatusCode();
                var jsonResponse = await response.Content.ReadAsStringAsync();

                return ConvertToJSON<Response>(jsonResponse);
            }
            catch (System.UriFormatException)
            {
                throw new BeltaroException("Erro ao formar URI para conexão com o Webservice.", null, 500);
            }
            catch (ArgumentNullException)
            {
                throw new BeltaroException("Erro interno servidor.", null, 500);
            }
            catch (HttpRequestException ex)
            {
                throw new BeltaroException("Erro ao tentar consumir o método do Webservice: " + ex.Message, null, 500);
            }
        }

        private ScaApiVeiculosModel ObterParametros(ScaParametroBaseModel identificador)
        {
            try
            {
                // Only the first successful lookup is stored; later calls return it and ignore
                // identificador, even when it names another company or dealer.
                if (apiVeiculosParametros == null)
                {
                    var apiVeiculosParametrosRetorno = new ScaParametroModulo().ObterDadosApiViculos(identificador);
                    if (apiVeiculosParametrosRetorno == null)
                    {
                        // Thrown so that the catch below turns a missing record into the same 400
                        // as any other lookup error.
                        throw new Exception();
                    }
                    apiVeiculosParametros = apiVeiculosParametrosRetorno;
                }

                return apiVeiculosParametros;
            }
            catch (Exception)
            {
                throw new BeltaroException("Falha ao obter os parâmetros de integração com o Webservice", null, 400);
            }
        }
        /// <summary>
        /// The client is created only on the first call; later calls ignore the base address passed
        /// in. Each call makes the media type passed in the only Accept header.
        /// </summary>
        private HttpClient HttpClientInstance(Uri baseAdress, MediaTypeWithQualityHeaderValue mediaType)
        {
            if (httpClient == null)
            {
                httpClient = new HttpClient();
                httpClient.BaseAddress = baseAdress;
            }

            httpClient.DefaultRequestHeaders.Accept.Clear();
            httpClient.DefaultRequestHeaders.Accept.Add(mediaType);
            return httpClient;
        }
        private async Task<ScaIntegracaoSiconNetAutenticacaoResult> Auth(ScaParametroBaseModel identificador)
        {
            ScaApiVeiculosModel httpDadosTokenApiVeiculos = ObterParametros(identificador);


            var mediaType = new MediaTypeWithQualityHeaderValue("application/x-www-form-urlencoded");
            // On the first call of an instance, this sets the client's BaseAddress to the
            // authentication URL, which the empty-path POST below resolves to.
            HttpClient httpClient = HttpClientInstance(
                new Uri(httpDadosTokenApiVeiculos.obterUrlAutenticacao()), mediaType);

            // informar token e obter o retorno
            string key = httpDadosTokenApiVeiculos.UsuarioApivec;
            // The stored password is decrypted before it is used as the secret.
            string secret = BeltaroUtilsComponentes.DeCript(httpDadosTokenApiVeiculos.SenhaApivec);

            var grantType = new FormUrlEncodedContent(new[] {
                new KeyValuePair<string, string>("grant_type", "client_credentials")
            });

            // Basic credentials are key:secret in ASCII, Base64-encoded; key a and secret b give
            // YTpi.
            string auth = Convert.ToBase64String(Encoding.ASCII.GetBytes($"{key}:{secret}"));
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", auth);

            // An empty relative URI posts to BaseAddress itself.
            HttpResponseMessage response = await httpClient.PostAsync("", grantType);
            response.EnsureSuccessStatusCode();

            var jsonResponse = await response.Content.ReadAsStringAsync();
            return ConvertToJSON<ScaIntegracaoSiconNetAutenticacaoResult>(jsonResponse);
        }
        private HttpClient BaseRequest(
            ScaParametroBaseModel identificador,
            ScaIntegracaoSiconNetAutenticacaoResult scaIntegracaoSiconNetTokenRespostaSucesso)
        {
            // Returns the cached parameters, so there is no second lookup after Auth.
            ScaApiVeiculosModel httpDadosTokenApiVeiculos = ObterParametros(identificador);

            var mediaType = new MediaTypeWithQualityHeaderValue("application/json");
            var url = new Uri(httpDadosTokenApiVeiculos.obterUrlBase());
            // The JSON Accept header replaces the form type that Auth set.
            HttpClient httpClient = HttpClientInstance(url, mediaType);

            // Obtém a URL base e prefixo a ser utilizado nas requisições
            defaultPrefix = url.GetLeftPart(UriPartial.Path);

            // Adiciona token de acesso às configurações do cliente HTTP
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(scaIntegracaoSiconNetTokenRespostaSucesso.TokenType, scaIntegracaoSiconNetTokenRespostaSucesso.AccessToken);
            // The returned client now carries the token's scheme and value in place of Auth's
            // Basic credentials.
            return httpClient;
        }

        public static T ConvertToJSON<T>(string value)
        {
            return JsonConvert.DeserializeObject<T>(value);
        }

        /// <summary>
        /// Builds name=value pairs from the public properties of value's runtime type and skips
        /// nulls; names are escaped then lowercased, and values are escaped from ToString. Placa =
        /// "AB 1" and Ano = null give ?placa=AB%201, and all nulls give just ?. value must not be
        /// null.
        /// </summary>
        public static string ConvertToQueryString<T>(T value)
        {
            return "?" + string.Join("&",
                from property in value.GetType().GetProperties()
                where property.GetValue(value, null) != null
                select Uri.EscapeDataString(property.Name).ToLower() + "=" + Uri.EscapeDataString(property.GetValue(value).ToString()));
        }
    }
}
