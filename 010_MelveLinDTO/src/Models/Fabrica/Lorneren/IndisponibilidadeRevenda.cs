/*
 * Describes unavailability for a dealer and a consultant in two lists, clean and setup periods.
 * Each period is a begin and end pair, named for JSON by Newtonsoft.Json.
 */
using MelveLin.Utils;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Fabrica.Lorneren
{
    public class IndisponibilidadeRevenda
    {
        public IndisponibilidadeRevenda()
        {
            // Both lists start empty, so callers can add periods at once. Serialization then
            // yields empty arrays rather than nulls when nothing is added.
            CleanUnavailabilities = new List<CleanUnavailability>();
            SetupUnavailabilities = new List<SetupUnavailability>();
        }

        [JsonProperty("dealerCode")]
        public string DealerCode { get; set; }

        [JsonProperty("consultantCode")]
        public string ConsultantCode { get; set; }

        [JsonProperty("cleanUnavailabilities")]
        public List<CleanUnavailability> CleanUnavailabilities { get; set; }

        [JsonProperty("setupUnavailabilities")]
        public List<SetupUnavailability> SetupUnavailabilities { get; set; }
    }
}
