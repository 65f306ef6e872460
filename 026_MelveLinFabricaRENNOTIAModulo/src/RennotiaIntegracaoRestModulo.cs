/*
 * Sends a JSON POST to the base address held in the parameter model and turns the reply into the
 * caller's type. The token is sent in a header named "Basic", and any status other than 200 or 201
 * becomes an exception.
 */
using Newtonsoft.Json;
using RestSharp;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using System;
using System.Net;

namespace MelveLin.Fabrica.RENNOTIA.Modulo
{
    public class RennotiaIntegracaoRestModulo
    {
        public T IntegracaoPost<T>(RennotiaParametroModel rennotiaParametro, string resource, object body) where T : new()
        {
            var client = new RestClient(rennotiaParametro.UrlPortalClientes);

            var request = new RestRequest(resource, Method.POST);
            request.RequestFormat = DataFormat.Json;
            request.AddBody(JsonConvert.SerializeObject(body, new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore }));
            request.AddHeader("Basic", rennotiaParametro.TokenPortalClientes);

            IRestResponse response = client.Execute(request);
            if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.Created)
            {
                return JsonConvert.DeserializeObject<T>(response.Content);
            }
            else
            {
                // The enum's hash code is its numeric status, so a 404 reply yields a message
                // starting "StatusCode: [404]", followed by the description and the raw body.
                throw new SystemException($"StatusCode: [{response.StatusCode.GetHashCode()}] StatusDescription: [{response.StatusDescription}] Content: [{response.Content}]");
            }
        }
    }
}
