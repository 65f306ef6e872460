/*
 * Holds one payment entry of an order, an int amount, a method string and the checkout settings,
 * each under its JSON key.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Financeiro
{
    public class DadosPagamentosModel
    {
        [JsonProperty(PropertyName = "amount")]
        public int ValorUnitario { get; set; }

        [JsonProperty(PropertyName = "payment_method")]
        public string MeioPagamento { get; set; }

        [JsonProperty(PropertyName = "checkout")]
        public CheckoutPedidoPagamentoModel Checkout { get; set; }
    }
}
