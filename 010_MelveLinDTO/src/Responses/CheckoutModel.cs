/*
 * Newtonsoft.Json shapes for a checkout order returned by the payment API.
 * ResponseCheckoutMundipagg is the order, holding items, a customer and a list of CheckoutModel
 * entries; each checkout carries its own customer, card options and, optionally, boleto settings.
 * JsonProperty maps each snake_case JSON name onto a Portuguese property, so renaming a property
 * keeps the wire format but changing a PropertyName breaks it. Timestamps stay as strings and are
 * never parsed here.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace MelveLin.DTO.Responses
{
    public class ResponseCheckoutMundipagg
    {
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }
        [JsonProperty(PropertyName = "code")]
        public string Codigo { get; set; }
        [JsonProperty(PropertyName = "amount")]
        public int Valor { get; set; }
        [JsonProperty(PropertyName = "currency")]
        public string Moeda { get; set; }
        [JsonProperty(PropertyName = "closed")]
        public bool Fechado { get; set; }
        [JsonProperty(PropertyName = "items")]
        public IList<ItensModel> Itens { get; set; }
        [JsonProperty(PropertyName = "customer")]
        public ClienteModel Cliente { get; set; }
        [JsonProperty(PropertyName = "status")]
        public string Situacao { get; set; }
        [JsonProperty(PropertyName = "created_at")]
        public string Criado { get; set; }
        [JsonProperty(PropertyName = "updated_at")]
        public string Atualizado { get; set; }
        /// <summary>
        /// The JSON array "checkouts" lands in this singular-named list; it stays null if the array
        /// is absent.
        /// </summary>
        [JsonProperty(PropertyName = "checkouts")]
        public IList<CheckoutModel> Checkout { get; set; }
    }

    public class ItensModel
    {
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }
        [JsonProperty(PropertyName = "description")]
        public string Descricao { get; set; }
        [JsonProperty(PropertyName = "amount")]
        public int Valor { get; set; }
        [JsonProperty(PropertyName = "quantity")]
        public int Quantidade { get; set; }
        [JsonProperty(PropertyName = "status")]
        public string Situacao { get; set; }
        [JsonProperty(PropertyName = "created_at")]
        public string Criado { get; set; }
        [JsonProperty(PropertyName = "updated_at")]
        public string Atualizado { get; set; }
    }

    /// <summary>
    /// Shared by orders and checkouts; Inadimplente maps "delinquent" and stays false when missing.
    /// </summary>
    public class ClienteModel
    {
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }
        [JsonProperty(PropertyName = "name")]
        public string Nome { get; set; }
        [JsonProperty(PropertyName = "email")]
        public string Email { get; set; }
        [JsonProperty(PropertyName = "delinquent")]
        public bool Inadimplente { get; set; }
        [JsonProperty(PropertyName = "created_at")]
        public string Criado { get; set; }
        [JsonProperty(PropertyName = "updated_at")]
        public string Atualizado { get; set; }
        /// <summary>
        /// Typed as object, so Newtonsoft stores the phones JSON as a JToken callers must inspect
        /// themselves.
        /// </summary>
        [JsonProperty(PropertyName = "phones")]
        public object Telefones { get; set; }
    }

    public class CheckoutModel
    {
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }
        [JsonProperty(PropertyName = "amount")]
        public int Valor { get; set; }
        [JsonProperty(PropertyName = "status")]
        public string Situacao { get; set; }
        [JsonProperty(PropertyName = "success_url")]
        public string UrlSucesso { get; set; }
        [JsonProperty(PropertyName = "payment_url")]
        public string UrlPagamento { get; set; }
        /// <summary>
        /// These three flags stay false when the JSON omits them.
        /// </summary>
        [JsonProperty(PropertyName = "customer_editable")]
        public bool ClienteEditavel { get; set; }
        [JsonProperty(PropertyName = "billing_address_editable")]
        public bool EnderecoCobrancaEditavel { get; set; }
        [JsonProperty(PropertyName = "skip_checkout_success_page")]
        public bool IgnorarPaginaSucessoCheckout { get; set; }
        [JsonProperty(PropertyName = "created_at")]
        public string Criado { get; set; }
        [JsonProperty(PropertyName = "expires_at")]
        public string Expira { get; set; }
        /// <summary>
        /// Method names arrive as plain strings, while multi-method entries are kept as untyped
        /// objects.
        /// </summary>
        [JsonProperty(PropertyName = "accepted_payment_methods")]
        public IList<string> MeioPagamentoAceitos { get; set; }
        [JsonProperty(PropertyName = "accepted_multi_payment_methods")]
        public IList<object> MultiMeioPagamentoAceitos { get; set; }
        [JsonProperty(PropertyName = "customer")]
        public ClienteModel Cliente { get; set; }
        [JsonProperty(PropertyName = "credit_card")]
        public CartaoCreditoModel CartaoCredito { get; set; }
        /// <summary>
        /// NullValueHandling.Ignore omits Boleto from written JSON when null and skips a JSON null
        /// when reading, so it stays null unless a boleto object is present.
        /// </summary>
        [JsonProperty(PropertyName = "boleto", NullValueHandling = NullValueHandling.Ignore)]
        public BoletoModel Boleto { get; set; }
    }

    public class CartaoCreditoModel
    {
        [JsonProperty(PropertyName = "capture")]
        public bool Captar { get; set; }
        /// <summary>
        /// Installments are untyped, so each arrives as a JToken with no fixed shape.
        /// </summary>
        [JsonProperty(PropertyName = "installments")]
        public IList<object> Parcelas { get; set; }
    }

    public class BoletoModel
    {
        [JsonProperty(PropertyName = "due_at")]
        public string ValidoAte { get; set; }
        [JsonProperty(PropertyName = "instructions")]
        public string Instrucoes { get; set; }
        /// <summary>
        /// Billing address and metadata are untyped and come through as raw JSON tokens.
        /// </summary>
        [JsonProperty(PropertyName = "billing_address")]
        public object EnderecoCobranca { get; set; }
        [JsonProperty(PropertyName = "shippable")]
        public bool CondicaoExpedido { get; set; }
        [JsonProperty(PropertyName = "currency")]
        public string Moeda { get; set; }
        [JsonProperty(PropertyName = "metadata")]
        public object Metadata { get; set; }
    }
}
