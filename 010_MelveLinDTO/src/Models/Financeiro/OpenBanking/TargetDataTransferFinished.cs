using System;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Financeiro.OpenBanking
{
    /// <summary>
    /// Transfer data of an internal or external transfer-finished notification; Amount is in cents.
    /// </summary>
    public class TargetDataTransferFinished
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("amount")]
        public int? Amount { get; set; }

        [JsonProperty("finished_at")]
        public DateTime? FinishedAt { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }
    }
}
