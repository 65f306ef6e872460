/*
 * Newtonsoft.Json shapes for an error body from the payment API: a message plus the request echoed
 * back with items, customer, payments and amount. Each JsonProperty maps a snake_case JSON name
 * onto the Portuguese property, and payments reuse CheckoutModel from the responses namespace.
 */
using MelveLin.DTO.Responses;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace MelveLin.Financeiro.Models
{
    public class ErrosMundipagg
    {
        [JsonProperty(PropertyName = "message")]
        public string Mensagem { get; set; }
        [JsonProperty(PropertyName = "request")]
        public RequisicaoErroModel Requisicao { get; set; }
    }

    public class RequisicaoErroModel
    {
        /// <summary>
        /// Maps "closed"; an absent value leaves it false.
        /// </summary>
        [JsonProperty(PropertyName = "closed")]
        public bool Fechar { get; set; }
        [JsonProperty(PropertyName = "items")]
        public IList<ItensErroModel> Itens { get; set; }
        [JsonProperty(PropertyName = "customer")]
        public ClienteErroModel Cliente { get; set; }
        [JsonProperty(PropertyName = "payments")]
        public IList<PagamentosErroModel> Pagamentos { get; set; }
        [JsonProperty(PropertyName = "amount")]
        public int Valor { get; set; }
    }

    public class ItensErroModel
    {
        [JsonProperty(PropertyName = "amount")]
        public int Valor { get; set; }
        [JsonProperty(PropertyName = "description")]
        public string Descricao { get; set; }
        [JsonProperty(PropertyName = "quantity")]
        public int Quantidade { get; set; }
    }

    public class ClienteErroModel
    {
        [JsonProperty(PropertyName = "name")]
        public string Nome { get; set; }
        /// <summary>
        /// Typed as object, so Newtonsoft keeps whatever JSON arrives here as a JToken with no
        /// fixed shape; Metadata works the same way.
        /// </summary>
        [JsonProperty(PropertyName = "phones")]
        public object Contato { get; set; }
        [JsonProperty(PropertyName = "metadata")]
        public object Metadata { get; set; }
    }
    public class PagamentosErroModel
    {
        [JsonProperty(PropertyName = "payment_method")]
        public string MeioPagamento { get; set; }
        /// <summary>
        /// Reuses CheckoutModel, so its JSON names follow that class.
        /// </summary>
        [JsonProperty(PropertyName = "checkout")]
        public CheckoutModel Checkout { get; set; }
    }
}
