/*
 * Deserializes a claim financial summary reply into a list of per-claim summaries. Each summary
 * holds identifiers, a currency indicator, requested, approved, SC-share and customer-share
 * totals, and a list of financial line items. The monetary totals are doubles, except
 * totalRequestedAmount, which stays a string.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace MelveLin.DTO.Responses.Fabrica.RENNOTIA
{
    public class RennotiaClaraResumoFinanceiroResponse
    {
        [JsonProperty("claimFinancialSummary")]
        public List<RennotiaClaraClaimFinancialSummary> ClaimFinancialSummary { get; set; }
    }

    public class RennotiaClaraClaimFinancialSummary
    {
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

        /// <summary>
        /// This is the only currency marker in the summary; the totals and line items hold bare
        /// numbers.
        /// </summary>
        [JsonProperty("currencyIndicator")]
        public string CurrencyIndicator { get; set; }

        /// <summary>
        /// Unlike the other totals, totalRequestedAmount is a string, so summing it with the double
        /// parts, labor and other-cost amounts needs a parse first.
        /// </summary>
        [JsonProperty("totalRequestedAmount")]
        public string TotalRequestedAmount { get; set; }

        /// <summary>
        /// A double total reads as 0 when its key is missing, and a JSON null throws; doubles also
        /// carry binary rounding, so money sums may need rounding before display.
        /// </summary>
        [JsonProperty("totalRequestedPartsAmount")]
        public double TotalRequestedPartsAmount { get; set; }

        [JsonProperty("totalRequestedLaborAmount")]
        public double TotalRequestedLaborAmount { get; set; }

        [JsonProperty("totalRequestedOtherCostAmount")]
        public double TotalRequestedOtherCostAmount { get; set; }

        /// <summary>
        /// These are the approved totals; BuscarResumoFinanceiro binds the same approved and
        /// customer-share keys with the same double types.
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
        /// The SC-share amounts are split by category like the approved totals: parts, labor, other
        /// cost and dealer handling.
        /// </summary>
        [JsonProperty("totalApprovedSCShareAmount")]
        public double TotalApprovedSCShareAmount { get; set; }

        [JsonProperty("totalApprovedPartsSCShareAmount")]
        public double TotalApprovedPartsSCShareAmount { get; set; }

        [JsonProperty("totalApprovedLaborSCShareAmount")]
        public double TotalApprovedLaborSCShareAmount { get; set; }

        [JsonProperty("totalApprovedOtherCostSCShareAmount")]
        public double TotalApprovedOtherCostSCShareAmount { get; set; }

        [JsonProperty("totalApprovedDealerHandlingSCShareAmount")]
        public double TotalApprovedDealerHandlingSCShareAmount { get; set; }

        /// <summary>
        /// The customer-share totals have parts, labor and other-cost variants but no
        /// dealer-handling one.
        /// </summary>
        [JsonProperty("totalCustomerShareAmount")]
        public double TotalCustomerShareAmount { get; set; }

        [JsonProperty("totalCustomerSharePartsAmount")]
        public double TotalCustomerSharePartsAmount { get; set; }

        [JsonProperty("totalCustomerShareLaborAmount")]
        public double TotalCustomerShareLaborAmount { get; set; }

        [JsonProperty("totalCustomerShareOtherCostAmount")]
        public double TotalCustomerShareOtherCostAmount { get; set; }

        /// <summary>
        /// This is null when financialLineItems is absent; each item holds its own requested and
        /// approved quantity and amount.
        /// </summary>
        [JsonProperty("financialLineItems")]
        public List<RennotiaClaraFinancialLineItem> FinancialLineItems { get; set; }
    }

    /// <summary>
    /// One cost line of a claim summary, holding a type and cost category, a name, an external ID,
    /// requested and approved quantities and amounts, SC and customer shares, dealer handling,
    /// landed cost and a tax code.
    /// </summary>
    public class RennotiaClaraFinancialLineItem
    {
        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("costCategoryType")]
        public string CostCategoryType { get; set; }

        [JsonProperty("lineItemName")]
        public string LineItemName { get; set; }

        [JsonProperty("externalId")]
        public string ExternalId { get; set; }

        /// <summary>
        /// Quantities are doubles, so a fractional value such as 1.5 binds without losing the
        /// fraction.
        /// </summary>
        [JsonProperty("requestedQuantity")]
        public double RequestedQuantity { get; set; }

        [JsonProperty("requestedAmount")]
        public double RequestedAmount { get; set; }

        [JsonProperty("approvedQuantity")]
        public double ApprovedQuantity { get; set; }

        [JsonProperty("approvedQuantitySC")]
        public double ApprovedQuantitySC { get; set; }

        [JsonProperty("approvedAmount")]
        public double ApprovedAmount { get; set; }

        [JsonProperty("approvedSCShareAmount")]
        public double ApprovedSCShareAmount { get; set; }

        [JsonProperty("customerShareAmount")]
        public double CustomerShareAmount { get; set; }

        [JsonProperty("approvedDealerHandling")]
        public double ApprovedDealerHandling { get; set; }

        [JsonProperty("approvedDealerHandlingSC")]
        public double ApprovedDealerHandlingSC { get; set; }

        [JsonProperty("approvedLandedCost")]
        public double ApprovedLandedCost { get; set; }

        [JsonProperty("taxCode")]
        public string TaxCode { get; set; }
    }

}
