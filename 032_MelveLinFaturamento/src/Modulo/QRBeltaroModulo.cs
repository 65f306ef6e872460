/*
 * Exposes five gateway operations as thin methods that each choose an HTTP method and resource
 * path and hand off to the generic Envia. Envia reads the address and key from conexao.dat on
 * every call, adds the headers chosen by the environment, sends through RestSharp, parses the
 * reply as JSON and maps the whole envelope onto T. No state is kept between calls. Every failure,
 * whether configuration, transport, status or envelope, surfaces as BeltaroException carrying an
 * HTTP status code.
 */
using MelveLin.DTO.Requests.Faturamento;
using MelveLin.DTO.Results.Faturamento;
using MelveLin.ExceptionManager;
using MelveLin.Infra;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RestSharp;
using System;
using System.Net;

namespace MelveLin.Faturamento.Modulo
{
    /// <summary>
    /// Client of the QR Beltaro payment gateway (REST/JSON). The gateway's base address is the
    /// [URL_QRLINX] tag of conexao.dat and its subscription key the [CHAVE_QRLINX] tag; the
    /// environment (GER_REVENDA.AMBIENTE_QRLINX) chooses the Target header through
    /// QRBeltaroHeaders (1 = "beltaro", anything else = "beltaro-box").
    /// </summary>
    public class QRBeltaroModulo
    {
        /// <summary>
        /// The tag names are looked up in conexao.dat on each call, so renaming them stops existing
        /// configuration files from being found.
        /// </summary>
        public const string TagUrlQRBeltaro = "URL_QRLINX";
        public const string TagChaveQRBeltaro = "CHAVE_QRLINX";

        public ConsultaSituacaoPagamentoResposne ConsultaSituacao(string PaymentId, int Ambiente)
        {
            // Null or empty ids are refused with 412 before any request, since the path would
            // otherwise end at "payments/".
            if (string.IsNullOrEmpty(PaymentId))
                throw new BeltaroException("O identificador do pagamento é obrigatório.", (int)HttpStatusCode.PreconditionFailed);

            // Escaping keeps the id as one path segment, e.g. "a/b" is sent as "a%2Fb".
            return Envia<ConsultaSituacaoPagamentoResposne>(Method.GET, "payments/" + Uri.EscapeDataString(PaymentId), null, Ambiente);
        }

        public AtivarDesativarPDVResult AtivarDesativarPDV(AtivarDesativarPDVModel Model, int Ambiente)
        {
            return Envia<AtivarDesativarPDVResult>(Method.POST, "pos", Model, Ambiente);
        }

        public QRBeltaroCriaPagamentoResult CriaPagamento(QRBeltaroCriarPagamentoModel Model, int Ambiente)
        {
            return Envia<QRBeltaroCriaPagamentoResult>(Method.POST, "payments", Model, Ambiente);
        }

        public QRBeltaroConfirmaPagamentoResult ConfirmaPagamento(QRBeltaroConfirmaPagamentoModel Model, int Ambiente)
        {
            return Envia<QRBeltaroConfirmaPagamentoResult>(Method.POST, "payments/confirm", Model, Ambiente);
        }

        public QRBeltaroCancelarPagamentoResult CancelaPagamento(QRBeltaroCancelarPagamentoModel Model, int Ambiente)
        {
            return Envia<QRBeltaroCancelarPagamentoResult>(Method.POST, "payments/cancel", Model, Ambiente);
        }

        /// <summary>
        /// Sends one call with the gateway headers and reads the JSON envelope. A transport error,
        /// a status outside 2xx or an envelope with success = false throws BeltaroException with
        /// the gateway's message.
        /// </summary>
        private T Envia<T>(Method metodo, string recurso, object corpo, int ambiente) where T : class
        {
            var url = ConexaoDatModelFactory.TagConexaoDatParam(TagUrlQRBeltaro);
            if (string.IsNullOrWhiteSpace(url))
                throw new BeltaroException($"O endereço do QR Beltaro não está configurado ([{TagUrlQRBeltaro}] no conexao.dat).", (int)HttpStatusCode.PreconditionFailed);

            var headers = new QRBeltaroHeaders(ambiente)
            {
                SubScriptionKey = ConexaoDatModelFactory.TagConexaoDatParam(TagChaveQRBeltaro)
            };

            // TrimEnd stops a double slash: a base ending in "/v1/" plus "payments" gives
            // ".../v1/payments". The timeout is 60000 ms, and a new client is built for each call.
            var client = new RestClient(url.TrimEnd('/') + "/" + recurso) { Timeout = 60000 };
            var request = new RestRequest(metodo);
            request.AddHeader("Accept", "application/json");
            request.AddHeader("Channel", headers.Channel);
            request.AddHeader("Target", headers.Target);
            // With no key configured, the subscription header is left out entirely.
            if (!string.IsNullOrEmpty(headers.SubScriptionKey))
                request.AddHeader("Ocp-Apim-Subscription-Key", headers.SubScriptionKey);
            // ConsultaSituacao passes null, so a GET carries no body; a null Model on a POST also
            // sends none.
            if (corpo != null)
                request.AddParameter("application/json", JsonConvert.SerializeObject(corpo), ParameterType.RequestBody);

            IRestResponse response = client.Execute(request);

            // Completed only means a reply arrived, even a 4xx or 5xx; this branch catches
            // transport failures such as timeouts, reported as 503.
            if (response.ResponseStatus != ResponseStatus.Completed)
                throw new BeltaroException("Falha na comunicação com o QR Beltaro: " + response.ErrorMessage, (int)HttpStatusCode.ServiceUnavailable);

            JObject envelope = null;
            try
            {
                // An empty body leaves envelope null, which fails below even on a 2xx status.
                if (!string.IsNullOrWhiteSpace(response.Content))
                    envelope = JObject.Parse(response.Content);
            }
            catch (JsonException)
            {
                // A body that is not JSON is treated the same as an empty one.
                envelope = null;
            }

            // Every gateway answer is an envelope { success, message, data }.
            if (!response.IsSuccessful || envelope == null || envelope.Value<bool?>("success") == false)
            {
                // Only an explicit success = false fails; a missing flag passes. For example, 200
                // with {"success":false,"message":"x"} throws "QR Beltaro: x".
                var mensagem = envelope?.Value<string>("message");
                // Without a message, the HTTP status description is used. The raw body is kept in
                // the exception, and 412 is reported whatever the gateway returned.
                throw new BeltaroException($"QR Beltaro: {(string.IsNullOrEmpty(mensagem) ? response.StatusDescription : mensagem)}",
                    response.Content, (int)HttpStatusCode.PreconditionFailed, null);
            }

            // The whole envelope, not just data, is mapped, so T must declare the envelope's
            // fields; names that do not match keep their defaults.
            var retorno = envelope.ToObject<T>();
            return retorno;
        }
    }
}
