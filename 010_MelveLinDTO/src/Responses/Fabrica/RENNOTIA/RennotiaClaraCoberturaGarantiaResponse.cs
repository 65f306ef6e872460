/*
 * Deserializes warranty coverage data into a list of coverages, each with start and end dates kept
 * as strings, a policy product and name, and a list of unit-type entries that give a type with
 * start and end unit values.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace MelveLin.DTO.Responses.Fabrica.RENNOTIA
{
    public class RennotiaClaraCoberturaGarantiaResponse
    {
        [JsonProperty("warrantyCoverages")]
        public List<RennotiaClaraWarrantyCoverage> WarrantyCoverages { get; set; }
    }

    public class RennotiaClaraWarrantyCoverage
    {
        [JsonProperty("warrantyStartDate")]
        public string WarrantyStartDate { get; set; }

        [JsonProperty("warrantyEndDate")]
        public string WarrantyEndDate { get; set; }

        /// <summary>
        /// Despite the singular name, unitType must be a JSON array; a single object in that place
        /// fails to bind to this list.
        /// </summary>
        [JsonProperty("unitType")]
        public List<RennotiaClaraTipoUnidadeModel> UnitType { get; set; }

        [JsonProperty("policyProduct")]
        public string PolicyProduct { get; set; }

        [JsonProperty("policyName")]
        public string PolicyName { get; set; }
    }

    public class RennotiaClaraTipoUnidadeModel
    {
        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("startUnit")]
        public string StartUnit { get; set; }

        [JsonProperty("endUnit")]
        public string EndUnit { get; set; }
    }

}
