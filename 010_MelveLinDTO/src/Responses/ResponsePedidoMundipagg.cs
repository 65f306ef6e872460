/*
 * Newtonsoft.Json shape of an order response from the payment API, reusing ItensModel,
 * ClienteModel and CheckoutModel from the same namespace and adding the close time and a list of
 * charges.
 */
using MelveLin.DTO.Responses;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace MelveLin.DTO.Responses
{
    public class ResponsePedidoMundipagg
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
        /// Unlike the string timestamps, closed_at is parsed into a DateTime; when the JSON omits
        /// it, the value stays DateTime.MinValue.
        /// </summary>
        [JsonProperty(PropertyName = "closed_at")]
        public DateTime FechadoEm { get; set; }
        /// <summary>
        /// With NullValueHandling.Ignore, a JSON null or missing "charges" leaves the list null, so
        /// readers should check before enumerating.
        /// </summary>
        [JsonProperty(PropertyName = "charges", NullValueHandling = NullValueHandling.Ignore)]
        public IList<CobrancaModel> Cobranca { get; set; }
        [JsonProperty(PropertyName = "checkouts")]
        public IList<CheckoutModel> Checkouts { get; set; }
    }
}
