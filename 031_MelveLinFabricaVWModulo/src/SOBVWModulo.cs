/*
 * Sends two SOAP operations to a remote scheduling service over HTTP POST using RestSharp. Each
 * method builds a fresh client against the address in Endereco. It then sets the SOAP action
 * header and wraps the caller's two strings in an envelope. The raw response goes back to the
 * caller unexamined. The two methods share no state beyond that address, and no call order is
 * required.
 */
using RestSharp;
using System;

namespace MelveLin.Fabrica.VW.Modulo
{
    public class SOBVWModulo
    {
        // The service's address: [URL_SOBVW] of conexao.dat, else the one the code names.
        private static string Endereco => MelveLin.Infra.ConexaoDatModelFactory.TagConexaoDatParam("URL_SOBVW") ?? "http://203.0.113.10:8081/BeltaroSobVW/BeltaroISAPISOBVW.dll/soap/IBeltaroSOBVW";

        public IRestResponse IncluirAgendamento(string registro, string dadosAcesso)
        {
            var client = new RestClient(Endereco);
            // -1 disables RestSharp's client-side timeout, so a service that stays silent keeps
            // this call waiting.
            client.Timeout = -1;
            var request = new RestRequest(Method.POST);
            // The service picks the operation from this header. The element name inside Body must
            // name the same operation.
            request.AddHeader("soapAction", "urn:BeltaroSOBVWIntf-IBeltaroSOBVW#IncluirAgendamento");
            request.AddHeader("Content-Type", "text/xml");
            // The two arguments are placed as-is between the Parametros and DadosAcesso tags.
            // Callers must pass text that keeps the envelope well-formed XML.
            request.AddParameter("text/xml", $@"<Envelope xmlns=""http://schemas.xmlsoap.org/soap/envelope/"">
    <Body>
        <IncluirAgendamento xmlns=""http://tempuri.org/"">
            <Parametros>{registro}</Parametros>
            <DadosAcesso>{dadosAcesso}</DadosAcesso>
        </IncluirAgendamento>
    </Body>
</Envelope>", ParameterType.RequestBody);
            // RestSharp's Execute reports transport and HTTP failures through the response's
            // status fields rather than by throwing. Callers must check StatusCode or
            // ResponseStatus themselves.
            return client.Execute(request);
        }

        /// <summary>
        /// Same request as IncluirAgendamento. Only the operation name in the soapAction header and
        /// the Body element differ.
        /// </summary>
        public IRestResponse AlterarAgendamento(string registro, string dadosAcesso)
        {
            var client = new RestClient(Endereco);
            client.Timeout = -1;
            var request = new RestRequest(Method.POST);
            request.AddHeader("soapAction", "urn:BeltaroSOBVWIntf-IBeltaroSOBVW#AlterarAgendamento");
            request.AddHeader("Content-Type", "text/xml");
            request.AddParameter("text/xml", $@"<Envelope xmlns=""http://schemas.xmlsoap.org/soap/envelope/"">
    <Body>
        <AlterarAgendamento xmlns=""http://tempuri.org/"">
            <Parametros>{registro}</Parametros>
            <DadosAcesso>{dadosAcesso}</DadosAcesso>
        </AlterarAgendamento>
    </Body>
</Envelope>", ParameterType.RequestBody);
            return client.Execute(request);
        }
    }
}
