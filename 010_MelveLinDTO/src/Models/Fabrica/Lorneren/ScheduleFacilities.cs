/*
 * Describes one facility of a schedule with factory and dealer codes, a name and an optional
 * description, each mapped to its camelCase JSON name.
 */
using MelveLin.Utils;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Fabrica.Lorneren
{
    public class ScheduleFacilities
    {
        [JsonProperty("facilityCode")]
        public string FacilityCode { get; set; }

        [JsonProperty("facilityName")]
        public string FacilityName { get; set; }

        [JsonProperty("facilityDescription")]
        public string? FacilityDescription { get; set; }

        [JsonProperty("dealerFacilityCode")]
        public string DealerFacilityCode { get; set; }
    }
}
