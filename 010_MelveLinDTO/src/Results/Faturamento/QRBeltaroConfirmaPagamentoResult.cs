/*
 * Wraps a payment confirmation response; the constructor creates data, which starts with an empty
 * payments list.
 */
namespace MelveLin.DTO.Results.Faturamento
{
    public class QRBeltaroConfirmaPagamentoResult
    {
        public QRBeltaroConfirmaPagamentoResult()
        {
            this.data = new QRBeltaroConfirmaPagamentoDataModel();
        }

        public bool success { get; set; }
        public string message { get; set; }
        public QRBeltaroConfirmaPagamentoDataModel data {  get; set; } 
    }
}
