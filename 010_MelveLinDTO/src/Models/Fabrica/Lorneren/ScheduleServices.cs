/*
 * Describes one service of a schedule: codes and type, description, reference and actual time
 * values, labor, parts and fixed prices, extra info, the dealer's own code and the parts used as
 * ServiceParts.
 */
using MelveLin.Utils;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Fabrica.Lorneren
{
    public class ScheduleServices
    {
        [JsonProperty("serviceCode")]
        public string ServiceCode { get; set; }

        [JsonProperty("serviceType")]
        public string ServiceType { get; set; }

        [JsonProperty("serviceDescription")]
        public string ServiceDescription { get; set; }

        /// <summary>
        /// The numeric fields are doubles here, while Servicos stores the same values as floats, so
        /// copying them across narrows precision.
        /// </summary>
        [JsonProperty("serviceTmoRef")]
        public double ServiceTmoRef { get; set; }

        [JsonProperty("serviceTmo")]
        public double ServiceTmo { get; set; }

        [JsonProperty("serviceMoPrice")]
        public double ServiceMoPrice { get; set; }

        [JsonProperty("servicePartsPrice")]
        public double ServicePartsPrice { get; set; }

        [JsonProperty("serviceFixedPrice")]
        public double ServiceFixedPrice { get; set; }

        [JsonProperty("serviceInfo")]
        public string? ServiceInfo { get; set; }

        [JsonProperty("dealerServiceCode")]
        public string DealerServiceCode { get; set; }

        /// <summary>
        /// A nullable list, so a service may come without any parts.
        /// </summary>
        [JsonProperty("serviceParts")]
        public List<ServiceParts>? ServiceParts { get; set; }
    }
}
