/*
 * JSON model read through Newtonsoft.Json attributes. AvailabilitiesGet derives from Response and
 * wraps one Availabilities object. That object holds dealer and consultant codes and a list of
 * dates, and each date carries its own list of times.
 */
using MelveLin.Utils;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Fabrica.Lorneren
{
    public class AvailabilitiesGet : Response
    {
        public Availabilities Content { get; set; }
    }

    public class Availabilities
    {
        [Newtonsoft.Json.JsonProperty("dealerCode")]
        public string DealerCode { get; set; }
        [Newtonsoft.Json.JsonProperty("consultantCode")]
        public string ConsultantCode { get; set; }
        [Newtonsoft.Json.JsonProperty("dateAvailabilities")]
        public List<DateAvailability> DateAvailabilities { get; set; }
    }

    public class DateAvailability
    {
        /// <summary>
        /// Dates and times are kept as strings, so their format is neither parsed nor checked here.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("availabilityDate")]
        public string AvailabilityDate { get; set; }

        [Newtonsoft.Json.JsonProperty("timeAvailabilities")]
        public List<TimeAvailability> TimeAvailabilities { get; set; }
    }

    public class TimeAvailability
    {
        [Newtonsoft.Json.JsonProperty("availabilityTime")]
        public string AvailabilityTime { get; set; }
    }
}
