/*
 * Deserializes service-contract data into a list of contracts, each carrying its number, policy
 * products, start and real end dates and mileages, status, business unit, external comments and
 * coverage codes. Dates and mileages stay strings, while coverage counter values are decimals.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace MelveLin.DTO.Responses.Fabrica.RENNOTIA
{
    public class RennotiaClaraContratoServicoResponse
    {
        [JsonProperty("serviceContracts")]
        public List<ServicoContratoModel> ServiceContracts { get; set; }
    }

    public class ServicoContratoModel
    {
        [JsonProperty("serviceContractNumber")]
        public string ServiceContractNumber { get; set; }

        /// <summary>
        /// policyProduct is a list here, whereas in RennotiaClaraWarrantyCoverage the same key is a
        /// single string.
        /// </summary>
        [JsonProperty("policyProduct")]
        public List<RennotiaClaraPolicyProductModel> PolicyProduct { get; set; }

        [JsonProperty("contractStartDate")]
        public string ContractStartDate { get; set; }

        [JsonProperty("contractRealEndDate")]
        public string ContractRealEndDate { get; set; }

        /// <summary>
        /// Mileage arrives as a string here, so any numeric comparison needs an explicit parse
        /// first.
        /// </summary>
        [JsonProperty("startMileage")]
        public string StartMileage { get; set; }

        [JsonProperty("realEndMileage")]
        public string RealEndMileage { get; set; }

        [JsonProperty("contractStatus")]
        public string ContractStatus { get; set; }

        [JsonProperty("businessUnit")]
        public string BusinessUnit { get; set; }

        [JsonProperty("contractExternalComments")]
        public string ContractExternalComments { get; set; }

        [JsonProperty("vehicleExternalComments")]
        public string VehicleExternalComments { get; set; }

        /// <summary>
        /// This list is null when coverageCodes is absent, so callers must check before iterating.
        /// </summary>
        [JsonProperty("coverageCodes")]
        public List<RennotiaClaraCoverageCodesModel> CoverageCodes { get; set; }
    }

    public class RennotiaClaraPolicyProductModel
    {
        [JsonProperty("productCode")]
        public string ProductCode { get; set; }

        [JsonProperty("productDescription")]
        public string ProductDescription { get; set; }
        
        [JsonProperty("costCenterCode")]
        public string CostCenterCode { get; set; }
    }

    public class RennotiaClaraCoverageCodesModel
    {
        [JsonProperty("coverageCode")]
        public string CoverageCode { get; set; }

        [JsonProperty("coverageDescription")]
        public string CoverageDescription { get; set; }

        /// <summary>
        /// Decimal, so a missing counterStartingValue reads as 0 and a JSON null throws during
        /// deserialization.
        /// </summary>
        [JsonProperty("counterStartingValue")]
        public decimal CounterStartingValue { get; set; }

        /// <summary>
        /// counterRunningValue binds to a Portuguese-named property while its sibling keeps the
        /// English name, so code that searches by the JSON key must look for ValorContagemExecucao.
        /// </summary>
        [JsonProperty("counterRunningValue")]
        public decimal ValorContagemExecucao { get; set; }
    }

}
