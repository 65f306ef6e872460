/*
 * Holds the checkout settings for one payment and nests the boleto options, the credit card
 * options and a billing address. Newtonsoft.Json writes each of them under its attribute key.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Financeiro
{
    public class CheckoutPedidoPagamentoModel
    {
        /// <summary>
        /// This is a plain int, so a value of 0 is still written, because no DefaultValueHandling
        /// setting skips it.
        /// </summary>
        [JsonProperty(PropertyName = "expires_in")]
        public int DiasVencimento { get; set; }

        [JsonProperty(PropertyName = "billing_address_editable")]
        public bool EnderecoCobrancaEditavel { get; set; }

        [JsonProperty(PropertyName = "billing_address")]
        public BillingAdressModel EnderecoDeCobranca { get; set; }

        [JsonProperty(PropertyName = "customer_editable")]
        public bool ClienteEditavel { get; set; }

        /// <summary>
        /// No property here sets NullValueHandling, so a null list or a null nested object is
        /// written as JSON null.
        /// </summary>
        [JsonProperty(PropertyName = "accepted_payment_methods")]
        public IList<string> MeiosPagamentoAceitos { get; set; }

        [JsonProperty(PropertyName = "success_url")]
        public string Url { get; set; }

        [JsonProperty(PropertyName = "boleto")]
        public BoletoPedidoPagamentoModel Boleto { get; set; }

        [JsonProperty(PropertyName = "credit_card")]
        public CartaoCreditoPedidoPagamentoModel CartaoCredito { get; set; }
    }
}
