/*
 * Describes one consultant of a dealer as JSON, with portal and status flags and a list of
 * ConsultantAvailability entries by weekday.
 */
using MelveLin.Utils;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Fabrica.Lorneren
{
    public class Consultants
    {
        [JsonProperty("dealerCode")]
        public string DealerCode { get; set; }

        [JsonProperty("consultantCode")]
        public string? ConsultantCode { get; set; }

        [JsonProperty("consultantName")]
        public string? ConsultantName { get; set; }

        [JsonProperty("showPortal")]
        public bool ShowPortal { get; set; }

        [JsonProperty("statusConsultant")]
        public bool StatusConsultant { get; set; }

        /// <summary>
        /// Not initialized, so it is null after construction unless it is set or present in the
        /// JSON being read.
        /// </summary>
        [JsonProperty("consultantAvailabilities")]
        public List<ConsultantAvailability> ConsultantAvailabilities { get; set; }


    }
}
