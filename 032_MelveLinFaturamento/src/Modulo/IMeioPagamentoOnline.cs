using MelveLin.DTO.Models.Faturamento;

namespace MelveLin.Faturamento.Modulo
{
    /// <summary>
    /// A payment gateway that creates a payment for a FAT_PAGTO_QRLINX_ITEM and reads back its
    /// state. MeioPagamentoQRBeltaroApplicationModulo picks the gateway by the item's Tipo/Subtipo.
    /// </summary>
    public interface IPagamentoOnlineBase
    {
        /// <summary>
        /// Creates the payment at the gateway; the answer carries the identifier, transaction id,
        /// QR code/link and payment URL that the item row stores.
        /// </summary>
        PagamentoQRBeltaroInfo CriaPagamento(PagamentoQRBeltaroModel pagamento);

        /// <summary>
        /// Reads the current state of the item's payment at the gateway.
        /// </summary>
        PagamentoQRBeltaroInfo ConsultaPagamento(PagamentoQRBeltaroItem item);
    }

    /// <summary>
    /// An online gateway whose payments can also be cancelled (used on timeout and on a failed
    /// local insert).
    /// </summary>
    public interface IMeioPagamentoOnline : IPagamentoOnlineBase
    {
        void CancelaPagamento(PagamentoQRBeltaroItem item);
    }
}
