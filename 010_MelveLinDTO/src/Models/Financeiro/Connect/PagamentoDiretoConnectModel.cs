/*
 * Order for direct payment on a point-of-sale device as exchanged with the Connect API: amount,
 * currency, closed state, items, customer, status, timestamps and the device payment settings.
 */
namespace MelveLin.DTO.Models.Financeiro.Connect
{
    using Newtonsoft.Json;
using global::MelveLin.DTO.Requests.Financeiro.Connect;
    public class PagamentoDiretoConnectModel
    {
        [JsonProperty(PropertyName = "id")]
        public string? Id { get; set;}
        [JsonProperty(PropertyName = "code")]
        public string? Codigo { get;set;}
        /// <summary>
        /// Quantidade maps the amount key and so holds a money value, not a count.
        /// </summary>
        [JsonProperty(PropertyName = "amount")]
        public decimal Quantidade { get; set; }
        [JsonProperty(PropertyName = "currency")]
        public string? Moeda { get; set;}
        [JsonProperty(PropertyName = "closed")]
        public bool Fechado { get; set; }
        [JsonProperty(PropertyName = "items")]
        public ItensPedidoConnectModel[]? Itens { get;set; }
        [JsonProperty(PropertyName = "customer")]
        public ClienteCriaPedidoMaquininhaConnectModel? Cliente { get; set; }
        [JsonProperty(PropertyName = "status")]
        public string? Status { get; set;}
        [JsonProperty(PropertyName = "created_at")]
        public DateTime CriadoEm { get; set; }
        [JsonProperty(PropertyName = "updated_at")]
        public DateTime AtualizadoEm { get; set; }  
        /// <summary>
        /// ConfiguracoesPedidosPagos maps poi_payment_settings to DadosPagamentoConnectModel, which
        /// names the target devices and the installment setup.
        /// </summary>
        [JsonProperty(PropertyName = "poi_payment_settings")]
        public DadosPagamentoConnectModel? ConfiguracoesPedidosPagos { get; set;}
    }
}
