/*
 * Has the same shape as the external model and also uses TargetDataTransferFinished, so both read
 * one payload layout.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Financeiro.OpenBanking
{
    public class OpenBankingInternalTransferFinishedModel
    {
        [JsonProperty("target_id")]
        public string TargetId { get; set; }

        [JsonProperty("target_data")]
        public TargetDataTransferFinished TargetData { get; set; }
    }
}
