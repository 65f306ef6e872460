/*
 * Wraps a payment-status query response; the constructor creates data, whose own constructor fills
 * refunds, payment_status and wallet.
 */
namespace MelveLin.DTO.Results.Faturamento
{
    public class ConsultaSituacaoPagamentoResposne
    {
        public ConsultaSituacaoPagamentoResposne()
        {
            this.data = new QRBeltaroConsultaSituacaoPagamentoDataModel();
        }

        public string message { get; set; }
        public bool success { get; set; }
        public QRBeltaroConsultaSituacaoPagamentoDataModel data { get; set; }
    }
}
