/*
 * Holds the data of a QRBeltaro refund: the payment and order ids, value and remaining_amount as
 * doubles, and refunds, which the constructor starts as an empty list.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Results.Faturamento
{
    public class QRBeltaroEstornaPagamentoDataModel
    {
        public QRBeltaroEstornaPagamentoDataModel()
        {
            this.refunds = new List<RefundModel>();
        }

        public string payment_id { get; set; }
        public string order_id { get; set; }
        public double value { get; set; }
        public double remaining_amount { get; set; }
        public List<RefundModel> refunds { get; set; }

    }
}
