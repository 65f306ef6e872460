/*
 * Chooses the payment-gateway hub address by sandbox mode and maps a message's event type to its
 * application handler.
 */
using MelveLin.Application.Financeiro.PagarMeHandlers;
using MelveLin.Financeiro.Modulos;
using MelveLin.Financeiro.Responses;
using MelveLin.DTO.Models.Faturamento;

namespace MelveLin.Modulos.Financeiro.PagarMe
{
    public static class PagarMeUtils
    {
        private static readonly string URL_WEBSOCKET_PROXY_HOMOLOGACAO = "https://dev-proxypagarme.example";

        private static readonly string URL_WEBSOCKET_PROXY_PRODUCAO = "https://proxypagarme.example";

        public static string UrlWebSocketProxy()
        {
            // The mode is read from a new PagarMeModulo on every call, so each connection takes
            // the mode current when it is built.
            if (new PagarMeModulo().IsSandBox())
            {
                return URL_WEBSOCKET_PROXY_HOMOLOGACAO;
            }
            else
            {
                return URL_WEBSOCKET_PROXY_PRODUCAO;
            }
        }

        /// <summary>
        /// Only charge.paid and charge.refunded map to handlers, each receiving the whole response.
        /// Any other type, including null, returns null and the caller dispatches nothing; a null
        /// Payload throws.
        /// </summary>
        public static IPagarMeHandlerApplication MapeiaMensagem(PagarMeResponse response)
        {
            switch (response.Payload.EventType)
            {
                case "charge.paid":

                    return new PagarMeChargePaidHandlerApplication(response);

                case "charge.refunded":

                    return new PagarMeChargeRefundedHandlerApplication(response);

                default:

                    break;
            }

            return null;

        }

    }

}
