/*
 * Fetches lead and campaign data from two remote HTTP services with blocking RestSharp calls and
 * wraps each outcome in a result object. Both static methods follow the same path: build a client
 * and request, execute it, then on HTTP 200 deserialize the JSON body into the result, or
 * otherwise fill two error messages. The calls share no state, and each creates its own client.
 */
using MelveLin.DTO.Models.Fabrica.Selrozo;
using Newtonsoft.Json;
using RestSharp;
using System.Net;

namespace MelveLin.Fabrica.Selrozo.Modulos;

public class ToyLeadRestApiModulo
{
    /// <summary>
    /// Posts secret, dn and leadId as a form-encoded body. On success the JSON becomes Leads; on
    /// failure Leads stays unset.
    /// </summary>
    public static ResultToyLeadsEntradaModel GetLeads(string urlLeads, string secret, string dn, string leadId)
    {
        var client = new RestClient(urlLeads);
        var request = new RestRequest(Method.POST);
        request.AddHeader("cache-control", "no-cache");
        request.AddHeader("Connection", "keep-alive");
        request.AddHeader("Content-Length", "60");
        request.AddHeader("Accept-Encoding", "gzip, deflate");
        // Any URL containing "hml" gets the first host name, and every other URL gets the second.
        request.AddHeader("Host", (urlLeads.IndexOf("hml") > -1 ? "hml.leads-portal.example" : "www.leads-portal.example"));
        request.AddHeader("Cache-Control", "no-cache");
        request.AddHeader("Accept", "*/*");
        request.AddHeader("Authorization", "Basic <credentials>");
        request.AddHeader("Content-Type", "application/x-www-form-urlencoded");
        request.AddParameter("undefined", $"secret={secret}&dn={dn}&lead_id={leadId}", ParameterType.RequestBody);
        var response = client.Execute(request);
        string content = response.Content;

        var ret = new ResultToyLeadsEntradaModel();
        // Only exactly 200 counts as success, so other 2xx codes take the error branch.
        if (response.StatusCode == HttpStatusCode.OK)
            ret.Leads = JsonConvert.DeserializeObject<ToyLeadsEntradaModel>(content);
        else
        {
            // GetHashCode on the status enum yields its numeric code, e.g. 404 for NotFound. This
            // message leaves out the response body, which the next one includes.
            ret.MensagemErroRetorno = $"Falha ao importar Leads do Dealer: [{dn}] StatusCode: [{response.StatusCode.GetHashCode()}] StatusDescription: [{response.StatusDescription}].";
            ret.MensagemErro = $"StatusCode: [{response.StatusCode.GetHashCode()}] StatusDescription: [{response.StatusDescription}] Content: [{content.ToString()}]";
        }

        return ret;
    }

    public static ResultToyCampanhaDadosModel GetCampanhaTDOS(string Url, string Dn, string KeyId)
    {
        var client = new RestClient(Url.Trim() + "salesprospection/v1/" + Dn);
        var request = new RestRequest(Method.GET);
        request.AddHeader("Accept", "application/json");
        // KeyId is sent as a custom header, not in the URL.
        request.AddHeader("KeyId", KeyId);
        var response = client.Execute(request);
        string content = response.Content;

        var ret = new ResultToyCampanhaDadosModel();
        if (response.StatusCode == HttpStatusCode.OK)
            ret.Campanha = JsonConvert.DeserializeObject<ToyCampanhaDadosResponseModel>(content);
        else
        {
            ret.MensagemErroRetorno = $"Falha ao importar Campanhas do Dealer: [{Dn}] StatusCode: [{response.StatusCode.GetHashCode()}] StatusDescription: [{response.StatusDescription}].";
            // Unlike in GetLeads, both messages here name the dealer.
            ret.MensagemErro = $"Falha ao importar Campanhas do Dealer: [{Dn}] StatusCode: [{response.StatusCode.GetHashCode()}] StatusDescription: [{response.StatusDescription}] Content: [{content.ToString()}]";
        }

        return ret;
    }
}
