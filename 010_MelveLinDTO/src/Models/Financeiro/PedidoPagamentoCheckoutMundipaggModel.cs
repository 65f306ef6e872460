/*
 * The root object of a checkout order request, with item and payment lists and a customer,
 * serialized by Newtonsoft.Json into the nested models. Closed is written even when false.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Financeiro
{
    public class PedidoPagamentoCheckoutMundipaggModel
    {
        [JsonProperty(PropertyName = "items")]
        public IList<ItensPedidosModel> ItensPedidos { get; set; }

        [JsonProperty(PropertyName = "customer")]
        public DadosClienteModel DadosCliente { get; set; }

        [JsonProperty(PropertyName = "payments")]
        public IList<DadosPagamentosModel> DadosPagamentos { get; set; }

        [JsonProperty(PropertyName = "closed")]
        public bool Fechado { get; set; }
    }
}
