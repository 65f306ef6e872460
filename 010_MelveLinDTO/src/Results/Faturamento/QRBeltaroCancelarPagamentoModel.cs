/*
 * Carries a QRBeltaro cancellation request: payment and POS ids, a decimal amount, the external
 * cancel number and the reason text.
 */
namespace MelveLin.DTO.Results.Faturamento
{
    public class QRBeltaroCancelarPagamentoModel
    {
        public string payment_id { get; set; } 
        public string pos_id { get; set; } 
        public decimal value { get; set; } 
        public string cancel_numberext { get; set; }
        public string reason_message { get; set; }
    }
}
