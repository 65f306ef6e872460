/*
 * Maps a charge from the Connect JSON API onto Portuguese property names through Newtonsoft
 * JsonProperty attributes, nesting the customer and the last transaction.
 */
namespace MelveLin.DTO.Models.Financeiro.Connect
{
    using global::MelveLin.DTO.Requests.Financeiro.Connect;
    using Newtonsoft.Json;
    public class CobrancasConnectModel
    {
        [JsonProperty(PropertyName = "id")]
        public string? Id { get; set; }
        [JsonProperty(PropertyName = "code")]
        public string? Codigo { get; set; }
        [JsonProperty(PropertyName = "gateway_id")]
        public string? GatewayId { get; set; }
        /// <summary>
        /// Non-nullable value types such as Valor and the three dates keep their defaults, zero and
        /// DateTime.MinValue, when the JSON omits the key.
        /// </summary>
        [JsonProperty(PropertyName = "amount")]
        public decimal Valor { get; set; }
        [JsonProperty(PropertyName = "status")]
        public string? Status { get; set; }
        [JsonProperty(PropertyName = "currency")]
        public string? Moeda { get; set; }
        [JsonProperty(PropertyName = "payment_method")]
        public string? MetodoPagamento { get; set; }
        [JsonProperty(PropertyName = "paid_at")]
        public DateTime PagoEm { get; set; }
        [JsonProperty(PropertyName = "created_at")]
        public DateTime CriadoEm { get; set;}
        [JsonProperty(PropertyName = "updated_at")]
        public DateTime AtualizadoEm { get; set;}
        /// <summary>
        /// Cliente reuses ClienteCriaPedidoMaquininhaConnectModel from the Requests namespace.
        /// </summary>
        [JsonProperty(PropertyName = "customer")]
        public ClienteCriaPedidoMaquininhaConnectModel? Cliente { get; set; }
        /// <summary>
        /// UltimaTransacao holds the acquirer and card details of the latest transaction attempt.
        /// </summary>
        [JsonProperty(PropertyName = "last_transaction")]
        public DadosUltimaTransacaoConnectModel? UltimaTransacao {  get; set; }
    }
}
