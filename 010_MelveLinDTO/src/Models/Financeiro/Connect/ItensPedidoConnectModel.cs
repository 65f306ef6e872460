/*
 * One order item from the Connect API: id, description, amount, quantity, status and timestamps,
 * mapped by Newtonsoft attribute names.
 */
namespace MelveLin.DTO.Models.Financeiro.Connect
{
    using Newtonsoft.Json;

    public class ItensPedidoConnectModel
    {
        [JsonProperty(PropertyName = "id")]
        public string? Id { get; set; }
        [JsonProperty(PropertyName = "description")]
        public string? Descricao { get; set; }
        /// <summary>
        /// Valor and Quantidade stay 0 when the JSON omits them.
        /// </summary>
        [JsonProperty(PropertyName = "amount")]
        public decimal Valor { get; set; }
        [JsonProperty(PropertyName = "quantity")]
        public int Quantidade { get; set;}
        [JsonProperty(PropertyName = "status")]
        public string? Status { get; set; }
        [JsonProperty(PropertyName = "created_at")]
        public DateTime CriadoEm { get; set; }
        [JsonProperty(PropertyName = "updated_at")]
        public DateTime AtualizadoEm { get; set;}
    }
}
