/*
 * Gives a consultant's hours for one weekday in two periods. Each period has a start and an end
 * string, mapped to camelCase JSON names by Newtonsoft.Json.
 */
using MelveLin.Utils;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Fabrica.Lorneren
{
    public class ConsultantAvailability
    {
        [JsonProperty("weekDay")]
        public int WeekDay { get; set; }

        /// <summary>
        /// All four times are nullable strings, so a period can be absent, and no time format is
        /// checked here.
        /// </summary>
        [JsonProperty("startTimeFirstPeriod")]
        public string? StartTimeFirstPeriod { get; set; }

        [JsonProperty("endTimeFirstPeriod")]
        public string? EndTimeFirstPeriod { get; set; }

        [JsonProperty("startTimeLastPeriod")]
        public string? StartTimeLastPeriod { get; set; }

        [JsonProperty("endTimeLastPeriod")]
        public string? EndTimeLastPeriod { get; set; }
    }
}
