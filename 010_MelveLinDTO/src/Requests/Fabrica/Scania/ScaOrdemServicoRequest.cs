/*
 * Carries the body fields of a ScaOrdemServico request; JsonProperty makes Newtonsoft.Json read
 * and write them under camelCase names such as plannedDate.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Requests.Fabrica.Scania
{
    public class ScaOrdemServicoRequest
    {
        [JsonProperty(PropertyName = "organizationId")]
        public string OrganizationId { get; set; }

        /// <summary>
        /// Kept as a string, so its date format passes through unparsed.
        /// </summary>
        [JsonProperty(PropertyName = "plannedDate")]
        public string PlannedDate { get; set; }

        [JsonProperty(PropertyName = "vin")]
        public string Vin { get; set; }

        [JsonProperty(PropertyName = "scania")]
        public bool Scania { get; set; }

        [JsonProperty(PropertyName = "serialNumberProduct")]
        public string SerialNumberProduct { get; set; }
    }
}
