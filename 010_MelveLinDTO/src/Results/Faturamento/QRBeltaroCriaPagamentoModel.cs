/*
 * Shapes the data of a QRBeltaro payment creation: the QR code and link, a timestamp, the payment
 * and order ids, a status, and the wallets that offer payment links. The constructor fills wallets
 * with an empty list and payment_status with an empty object.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Results.Faturamento
{
    public class QRBeltaroPagamentoResultDataModel
    {
        public QRBeltaroPagamentoResultDataModel()
        {
            this.wallets = new List<QRBeltaroWalletModel>();
            this.payment_status = new QRBeltaroStatusPagamentoModel();
        }

        public string qrcode { get; set; }
        public string qrlink { get; set; }
        public string date_time { get; set; }
        public string payment_id { get; set; }
        public string order_id { get; set; }
        public QRBeltaroStatusPagamentoModel payment_status { get; set; } 
        public List<QRBeltaroWalletModel> wallets { get; set; }
    }

    public class QRBeltaroStatusPagamentoModel
    {
        public int id { get; set; }
        public string name { get; set; }
        /// <summary>
        /// A single QRBeltaroWalletModel rather than a list as in the parent's wallets, and the
        /// parent constructor leaves it null.
        /// </summary>
        public QRBeltaroWalletModel wallets { get; set; }
    }

    public class QRBeltaroWalletModel
    {
        public string payment_link { get; set; }
        public string cnpj { get; set; }
        public string name { get; set; }
        public string logo_link { get; set; }
        public string logo_link_download { get; set; }
    }
}
