/*
 * Maps the event type of an open-banking message to the handler that will process it, handing each
 * handler the inner payload.
 */
using MelveLin.Financeiro.OpenBankingHandlers;
using MelveLin.Financeiro.Responses;
using MelveLin.DTO.Exceptions;

namespace MelveLin.Modulos.Financeiro
{
    public static class OpenBankingUtils
    {

        /// <summary>
        /// Matching is exact and case-sensitive on payload.eventType, and a null type falls to
        /// default. Null is returned both for unlisted types and for
        /// barcode_payment_invoice_payment_promissed, so the caller records the event and runs
        /// nothing. A null inner payload makes the switch throw NullReferenceException.
        /// </summary>
        public static IOpenBankingHandler MapeiaMensagem(OpenBankingResponse Payload)
        {
            switch (Payload.payload.eventType)
            {
                #region "Barcode"
                // Sits in the barcode region but matches only the literal type Teste.
                case "Teste":
                    return new OpenBankingHandlerTeste(Payload.payload);

                case "barcode_payment_invoice_created":
                    return new OpenBankingBarcodeCreatedHandler(Payload.payload);

                case "barcode_payment_invoice_registered":
                    return new OpenBankingBarcodeRegisteredHandler(Payload.payload);

                // Recognized yet mapped to no handler, so the event is recorded and nothing runs.
                case "barcode_payment_invoice_payment_promissed":
                    return null;

                case "barcode_payment_invoice_settled":
                    return new OpenBankingBarcodeSettledHandler(Payload.payload);

                case "barcode_payment_invoice_expired":
                    return new OpenBankingBarcodeExpiredHandler(Payload.payload);

                case "inbound_barcode_payment_refunded":
                    return new OpenBankingBarcodeRefundedHandler(Payload.payload);
                #endregion

                #region "Transferência"
                // Every transfer type listed in this region has a handler; none of them returns
                // null.
                case "cash_out_payment_finished":
                    return new OpenBankingPaymentFinishedHandler(Payload.payload);

                case "cash_out_internal_transfer_failed":
                    return new OpenBankingInternalTransferFailedHandler(Payload.payload);

                case "cash_out_payment_failed":
                    return new OpenBankingPaymentFailedHandler(Payload.payload);

                case "cash_out_external_transfer_finished":
                    return new OpenBankingExternalTransferFinishedHandler(Payload.payload);

                case "cash_out_internal_transfer_finished":
                    return new OpenBankingInternalTransferFinishedHandler(Payload.payload);
                #endregion

                #region "Pix"

                // The three Pix outbound types each get a handler; any other Pix type reaches
                // default and returns null.
                case "pix_outbound_payment_settled":
                    return new OpenBankingPixOutboundPaymentSettledHandler(Payload.payload);

                case "pix_outbound_payment_failed":
                    return new OpenBankingPixOutboundPaymentFailedHandler(Payload.payload);

                case "pix_outbound_payment_created":
                    return new OpenBankingPixOutboundPaymentCreatedHandler(Payload.payload);
                #endregion

                default:
                    break;
            }

            return null;
        }

    }

}
