/*
 * Order summary from the Connect API with id, code, amount, currency, closed flag, status and
 * timestamps, without items or customer.
 */
namespace MelveLin.DTO.Models.Financeiro.Connect
{
    using Newtonsoft.Json;

    public class PedidoConnectModel
    {
        [JsonProperty(PropertyName = "id")]
        public string? Id { get; set; }
        [JsonProperty(PropertyName = "code")]
        public string? Codigo { get; set; }
        [JsonProperty(PropertyName = "amount")]
        public decimal Valor { get; set; }
        [JsonProperty(PropertyName = "currency")]
        public string? Moeda { get; set; }
        /// <summary>
        /// Fechado defaults to false when the closed key is absent, and the dates default to
        /// DateTime.MinValue likewise.
        /// </summary>
        [JsonProperty(PropertyName = "closed")]
        public bool Fechado { get; set; }
        [JsonProperty(PropertyName = "status")]
        public string? Status { get; set; }
        [JsonProperty(PropertyName = "created_at")]
        public DateTime CriadoEm { get; set; }
        [JsonProperty(PropertyName = "updated_at")]
        public DateTime AtualizadoEm { get; set; }
    }
}
