using System;
using Newtonsoft.Json;

namespace MelveLin.DTO.Responses.OpenBanking
{
    /// <summary>
    /// Reply from instant-transfer payment creation. Amount comes as a string here, unlike the
    /// integer amount in the payment and slip replies.
    /// </summary>
    public class CriaPagamentoPixStoneResponse
    {
        [JsonProperty("account_id")]
        public string AccountId { get; set; }

        [JsonProperty("amount")]
        public string Amount { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        /// <summary>
        /// Sent on under the key createdAd; the reply's created_at fills it through CreatedAt below.
        /// Because DateTime is not nullable, an absent key leaves DateTime.MinValue.
        /// </summary>
        [JsonProperty("createdAd")]
        public DateTime CreatedAd { get; set; }

        [JsonProperty("created_at")]
        private DateTime CreatedAt { set { CreatedAd = value; } }

        [JsonProperty("transaction_id")]
        public string TransactionId { get; set; }

        [JsonProperty("key")]
        public string Key { get; set; }

        [JsonProperty("end_to_end_id")]
        public string EndToEndId { get; set; }

        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("request_id")]
        public string RequestId { get; set; }
    }
}
