/*
 * Deserializes a vehicle header: the fin and vin identifiers, mileage and its indicator, type,
 * warranty registration date, external information and flags for active service contracts and
 * field measures. It also holds a nested _href object of string links, each named after one of the
 * related replies.
 */
using Newtonsoft.Json;
using System;

namespace MelveLin.DTO.Responses.Fabrica.RENNOTIA
{
    public class RennotiaClaraVehicleHeaderResponse
    {
        [JsonProperty("fin")]
        public string Fin { get; set; }

        [JsonProperty("vin")]
        public string Vin { get; set; }

        /// <summary>
        /// Decimal here, whereas pre-authorization mileage is an int and claim-history mileages are
        /// strings.
        /// </summary>
        [JsonProperty("mileage")]
        public decimal Mileage { get; set; }

        [JsonProperty("mileageIndicator")]
        public string MileageIndicator { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("warrantyRegistrationDate")]
        public string WarrantyRegistrationDate { get; set; }

        [JsonProperty("externalVehicleInformation")]
        public string ExternalVehicleInformation { get; set; }

        /// <summary>
        /// A missing key reads as false, the same as an explicit false.
        /// </summary>
        [JsonProperty("hasActiveServiceContracts")]
        public bool HasActiveServiceContracts { get; set; }

        [JsonProperty("hasActiveFieldMeasures")]
        public bool HasActiveFieldMeasures { get; set; }

        [JsonProperty("_href")]
        public RennotiaCalarHrefModel Href { get; set; }
    }

    public class RennotiaCalarHrefModel
    {
        [JsonProperty("warrantyCoverages")]
        public string WarrantyCoverages { get; set; }

        [JsonProperty("serviceContracts")]
        public string ServiceContracts { get; set; }

        [JsonProperty("fieldMeasures")]
        public string FieldMeasures { get; set; }

        [JsonProperty("claimHistory")]
        public string ClaimHistory { get; set; }

        [JsonProperty("activePreauthorizations")]
        public string ActivePreauthorizations { get; set; }
    }
}
