/*
 * Shapes the data block of a QRBeltaro payment confirmation: the POS id, date strings and the
 * confirmed payments, each with an id, methods and report text. The constructor starts payments as
 * an empty list, so a new instance can be iterated without a null check.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Results.Faturamento
{
    public class QRBeltaroConfirmaPagamentoDataModel
    {
        public QRBeltaroConfirmaPagamentoDataModel()
        {
            payments = new List<QRBeltaroPagamentosRetornoModel>();
        }

        public string pos_id { get; set; }
        public string date_time { get; set; }
        public string date_confirm { get; set; }
        public List<QRBeltaroPagamentosRetornoModel> payments { get; set; }
    }

    public class QRBeltaroPagamentosRetornoModel
    {
        public string payment_id { get; set; }
        public string payment_methods { get; set; }
        public string report { get; set; }
    }
}
