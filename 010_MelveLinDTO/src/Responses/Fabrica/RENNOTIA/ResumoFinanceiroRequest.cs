/*
 * Holds a trimmed financial summary. ResumoFinanceiroResponse wraps a list of
 * BuscarResumoFinanceiro entries under claimFinancialSummary, the same key that
 * RennotiaClaraResumoFinanceiroResponse binds, so either type can read the same reply.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace MelveLin.DTO.Responses.Fabrica.RENNOTIA
{
    /// <summary>
    /// Mirrors RennotiaClaraClaimFinancialSummary without the requested totals, the dealer-handling SC
    /// share and the line items; keys not present here are ignored on read.
    /// </summary>
    public class BuscarResumoFinanceiro
    {
        /// <summary>
        /// The identifier fields stay strings, as in RennotiaClaraClaimFinancialSummary, so their
        /// values copy across without conversion.
        /// </summary>
        [JsonProperty("claimNumber")]
        public string ClaimNumber { get; set; }

        [JsonProperty("creditRunNumber")]
        public string CreditRunNumber { get; set; }

        [JsonProperty("lastProcessedDate")]
        public string LastProcessedDate { get; set; }

        [JsonProperty("dealerClaimNumber")]
        public string DealerClaimNumber { get; set; }

        [JsonProperty("repairOrderNumber")]
        public string RepairOrderNumber { get; set; }

        [JsonProperty("currencyIndicator")]
        public string CurrencyIndicator { get; set; }

        /// <summary>
        /// All amounts are doubles, matching the fuller type, so a missing key reads as 0 and a
        /// JSON null throws during deserialization.
        /// </summary>
        [JsonProperty("totalApprovedAmount")]
        public double TotalApprovedAmount { get; set; }

        [JsonProperty("totalApprovedPartsAmount")]
        public double TotalApprovedPartsAmount { get; set; }

        [JsonProperty("totalApprovedLaborAmount")]
        public double TotalApprovedLaborAmount { get; set; }

        [JsonProperty("totalApprovedOtherCostAmount")]
        public double TotalApprovedOtherCostAmount { get; set; }

        [JsonProperty("totalApprovedDealerHandlingAmount")]
        public double TotalApprovedDealerHandlingAmount { get; set; }

        /// <summary>
        /// These are the SC-share totals for the approved amount and for parts, labor and other
        /// cost, with the same keys as the fuller type.
        /// </summary>
        [JsonProperty("totalApprovedSCShareAmount")]
        public double TotalApprovedSCShareAmount { get; set; }

        [JsonProperty("totalApprovedPartsSCShareAmount")]
        public double TotalApprovedPartsSCShareAmount { get; set; }

        [JsonProperty("totalApprovedLaborSCShareAmount")]
        public double TotalApprovedLaborSCShareAmount { get; set; }

        [JsonProperty("totalApprovedOtherCostSCShareAmount")]
        public double TotalApprovedOtherCostSCShareAmount { get; set; }

        /// <summary>
        /// The customer-share totals mirror the fuller type's split into parts, labor and other
        /// cost.
        /// </summary>
        [JsonProperty("totalCustomerShareAmount")]
        public double TotalCustomerShareAmount { get; set; }

        [JsonProperty("totalCustomerSharePartsAmount")]
        public double TotalCustomerSharePartsAmount { get; set; }

        [JsonProperty("totalCustomerShareLaborAmount")]
        public double TotalCustomerShareLaborAmount { get; set; }

        [JsonProperty("totalCustomerShareOtherCostAmount")]
        public double TotalCustomerShareOtherCostAmount { get; set; }
    }

    /// <summary>
    /// Wrapper for the list; ClaimFinancialSummary is null when the key is absent.
    /// </summary>
    public class ResumoFinanceiroResponse
    {
        [JsonProperty("claimFinancialSummary")]
        public List<BuscarResumoFinanceiro> ClaimFinancialSummary { get; set; }
    }

}
