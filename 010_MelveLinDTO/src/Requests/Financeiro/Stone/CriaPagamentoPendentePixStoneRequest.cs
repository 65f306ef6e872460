/*
 * Holds the body for a pending Pix payment, serialized with snake_case keys. Required on AccountId
 * rejects null, empty and whitespace strings. ScheduledTo is a string here, while the transfer
 * requests type it as DateTime?.
 */
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Financeiro.Stone {
    public class CriaPagamentoPendentePixStoneRequest {
        [Required]
        [JsonProperty("account_id")]
        public string AccountId { get; set; }

        [JsonProperty("amount")]
        public int Amount { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("key")]
        public string Key { get; set; }

        [JsonProperty("scheduled_to")]
        public string ScheduledTo { get; set; }
    }
}
