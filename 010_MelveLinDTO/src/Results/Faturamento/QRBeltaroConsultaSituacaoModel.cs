/*
 * Describes the data of a QRBeltaro payment-status query: identifiers, amounts held as doubles,
 * the payment method, refunds, a status and a wallet. The constructor fills refunds,
 * payment_status and wallet, so a new instance has no null nested members. RefundModel is shared
 * with QRBeltaroEstornaPagamentoDataModel, and its value and date_time are strings, unlike the
 * double amounts around it.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Results.Faturamento
{
    public class QRBeltaroConsultaSituacaoPagamentoDataModel
    {
        public QRBeltaroConsultaSituacaoPagamentoDataModel()
        {
            this.refunds = new List<RefundModel>();
            this.payment_status = new PaymentStatusModel();
            this.wallet = new WalletModel();
        }

        public string payment_id { get; set; }
        public string order_id { get; set; }
        public string transaction_id { get; set; }
        public double discount_value { get; set; }
        public double value { get; set; }
        public string date_time { get; set; }
        public string payment_method { get; set; }
        public double remaining_amount { get; set; }
        public List<RefundModel> refunds { get; set; }
        public PaymentStatusModel payment_status { get; set; }
        public WalletModel wallet { get; set; }
    }

    public class RefundModel
    {
        public string refund_id { get; set; }
        public string value { get; set; }
        public string date_time { get; set; }
    }

    public class PaymentStatusModel
    {
        /// <summary>
        /// Pairs a numeric payment status id with its name.
        /// </summary>
        public int id { get; set; }
        public string name { get; set; }
    }

    public class WalletModel
    {
        public string cnpj { get; set; }
        public string trading_name { get; set; }
        public double mdr { get; set; }
        public int deadline { get; set; }
    }
}
