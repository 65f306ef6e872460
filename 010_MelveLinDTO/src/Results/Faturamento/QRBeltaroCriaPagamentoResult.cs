/*
 * Wraps a payment creation response; the constructor creates data, which starts with empty wallets
 * and an empty payment_status.
 */
namespace MelveLin.DTO.Results.Faturamento
{
    public class QRBeltaroCriaPagamentoResult
    {
        public QRBeltaroCriaPagamentoResult()
        {
            this.data = new QRBeltaroPagamentoResultDataModel();
        }

        public bool success { get; set; }
        public string message { get; set; }
        public QRBeltaroPagamentoResultDataModel data { get; set; }
    }
}
