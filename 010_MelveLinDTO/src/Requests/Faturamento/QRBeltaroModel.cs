/*
 * Request shapes for the QR payment endpoints. QRBeltaroRequests<T> joins the header fields of
 * QRBeltaroHeaders to a body model T, and the other classes are the possible bodies: point-of-sale
 * activation, payment creation, confirmation and undo. Body properties are lowercase snake_case
 * and carry no JsonProperty, so they serialize under those exact names. Constructors pre-create
 * nested lists and objects so callers can fill them directly.
 */
using MelveLin.DTO.Results.Faturamento;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace MelveLin.DTO.Requests.Faturamento
{
    public class QRBeltaroHeaders
    {
        /// <summary>
        /// Only this constructor fills Channel and Target; the parameterless one leaves both null.
        /// </summary>
        public QRBeltaroHeaders (int Ambiente)
        {
            this.Ambiente = Ambiente;

            // Channel gets the same constant whatever the Ambiente.
            Channel = "MELVELIN-APOLLO";
            // Ambiente 1 selects the "beltaro" target; any other value, including 0, selects
            // "beltaro-box".
            Target = Ambiente == 1 ? "beltaro" : "beltaro-box";
        }
        public QRBeltaroHeaders () { }
        public string Channel { get; set; }
        public string Target { get; set; }
        public string SubScriptionKey { get; set; }
        /// <summary>
        /// Serialized as X_Forwarded_For, while the other header properties keep their C# names.
        /// </summary>
        [JsonProperty("X_Forwarded_For")]
        public string ForwardedFor { get; set; }
        public int Ambiente { get; set; }

    }

    public class AtivarDesativarPDVModel
    {
        public AtivarDesativarPDVModel ()
        {
            formatqr = new FormatQRModel();
        }
        public string status { get; set; }
        public string store_cnpj { get; set; }
        public string pos_description { get; set; }
        public string external_code { get; set; }
        public FormatQRModel formatqr { get; set; }
        public string channel { get; set; }
        public string exclusive_wallet_cnpj { get; set; }

    }

    public class FormatQRModel
    {
        public string type { get; set; }
        public string description { get; set; }
    }

    public class QRBeltaroPagamentoModel
    {
        /// <summary>
        /// payer is not pre-created and stays null until it is set.
        /// </summary>
        public PayerObject payer { get; set; }
        /// <summary>
        /// These amounts are double, while QRBeltaroChavePagamento.Valor is decimal, so moving
        /// values between them needs an explicit cast.
        /// </summary>
        public double discount_value { get; set; }
        public long expiration_time { get; set; }
        public double value { get; set; }
        public string url { get; set; }
    }

    public class QRBeltaroItemPedidoModel
    {
        public string name { get; set; }
        public double quantity { get; set; }
        public double amount { get; set; }
        public double subtotal { get; set; }
        public double discount_value { get; set; }
        public double add_value { get; set; }
        public string number_external { get; set; }
        public string ncm { get; set; }

    }

    public class QRBeltaroCriarPagamentoModel
    {
        public QRBeltaroCriarPagamentoModel()
        {
            // Pre-created so items can be added right away; on deserialization Json.NET fills
            // these same instances unless the JSON carries an explicit null.
            payments = new List<QRBeltaroPagamentoModel>();
            shipping_address = new ShippingAddressObject();
            order_items = new List<QRBeltaroItemPedidoModel>();
        }
        public string order_numberext { get; set; }
        public string pos_id { get; set; }
        public double amount { get; set; }
        public double subtotal { get; set; }
        public double discount_value { get; set; }
        public double add_value { get; set; }
        public List<QRBeltaroPagamentoModel> payments { get; set; }
        public ShippingAddressObject shipping_address { get; set; }
        public List<QRBeltaroItemPedidoModel> order_items { get; set; }
    }

    public class QRBeltaroConfirmaPagamentoModel
    {
        public QRBeltaroConfirmaPagamentoModel()
        {
            payments = new List<QRBeltaroPagamentosModel>();
        }
        public string pos_id { get; set; }
        public List<QRBeltaroPagamentosModel> payments { get; set; }
    }

    public class QRBeltaroPagamentosModel
    {
        public string payment_id { get; set; }
        public double discount_value { get; set; }
        public double value { get; set; }
    }

    public class QRBeltaroDesfazPagamentoModel
    {
        public string pos_id { get; set; }
        public string payment_id { get; set; }
    }

    public class QRBeltaroRequests<T> : QRBeltaroHeaders where T : new()
    {

        /// <summary>
        /// Calls the parameterless base, so Channel and Target stay null and Ambiente stays 0 until
        /// they are set. The new() constraint lets Model be created here, so Model is never null
        /// right after construction.
        /// </summary>
        public QRBeltaroRequests() : base()
        {
            Model = new T();
        }

        public T Model
        {
            get; set;
        }
    }
}
