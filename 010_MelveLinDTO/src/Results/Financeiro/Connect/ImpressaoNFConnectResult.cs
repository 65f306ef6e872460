using Newtonsoft.Json;

namespace MelveLin.DTO.Results.Financeiro.Connect
{
    /// <summary>
    /// Fiscal document printing status for an order. The order id travels as "order_id" here, not
    /// as "id" as in the order results.
    /// </summary>
    public class ImpressaoNFConnectResult
    {
        /// <summary>
        /// Id do pedido.
        /// </summary>
        [JsonProperty(PropertyName = "order_id")]
        public string IdPedido { get; set; }

        /// <summary>
        /// Status do documento fiscal.
        /// </summary>
        [JsonProperty(PropertyName = "status")]
        public string Status { get; set; }
    }
}
