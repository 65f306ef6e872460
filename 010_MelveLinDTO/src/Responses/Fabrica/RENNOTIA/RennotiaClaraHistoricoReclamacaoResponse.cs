/*
 * Deserializes a claim history reply into a list of past claims. Each claim has a claim number,
 * account, type, damage code and description, status, repair start and end dates and mileages, a
 * mileage indicator and a link. Every field, including the dates and mileages, is held as a
 * string.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace MelveLin.DTO.Responses.Fabrica.RENNOTIA
{
    public class RennotiaClaraHistoricoReclamacaoResponse
    {
        [JsonProperty("claimHistory")]
        public List<RennotiaClaraClaimHistoryModel> ClaimHistory { get; set; }
    }

    public class RennotiaClaraClaimHistoryModel
    {
        [JsonProperty("claimNumber")]
        public string ClaimNumber { get; set; }

        [JsonProperty("retailAccount")]
        public string RetailAccount { get; set; }

        [JsonProperty("claimType")]
        public string ClaimType { get; set; }

        /// <summary>
        /// isOtc is a string here but a bool in RennotiaPreAutorizacaoAtivaResponse, so the two cannot
        /// be copied across directly.
        /// </summary>
        [JsonProperty("isOtc")]
        public string IsOtc { get; set; }

        [JsonProperty("damageCode")]
        public string DamageCode { get; set; }

        [JsonProperty("damageCodeDescription")]
        public string DamageCodeDescription { get; set; }

        [JsonProperty("claimStatus")]
        public string ClaimStatus { get; set; }

        /// <summary>
        /// Kept as text, so ordering claims by repair date needs a parse that uses the format the
        /// service returns.
        /// </summary>
        [JsonProperty("repairStartDate")]
        public string RepairStartDate { get; set; }

        [JsonProperty("repairEndDate")]
        public string RepairEndDate { get; set; }

        [JsonProperty("mileageStartRepair")]
        public string MileageStartRepair { get; set; }

        [JsonProperty("mileageEndRepair")]
        public string MileageEndRepair { get; set; }

        [JsonProperty("mileageIndicator")]
        public string MileageIndicator { get; set; }

        /// <summary>
        /// The property is spelled HRef here, as in RennotiaPreAutorizacaoAtivaResponse, while
        /// RennotiaClaraClaimResponse uses Href; the JSON key is href in all three.
        /// </summary>
        [JsonProperty("href")]
        public string HRef { get; set; }
    }

}
