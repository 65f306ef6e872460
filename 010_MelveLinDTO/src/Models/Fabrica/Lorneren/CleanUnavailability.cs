/*
 * Pairs the begin and end of an unavailability as strings. Newtonsoft.Json maps them to
 * datetimeBegin and datetimeEnd.
 */
using MelveLin.Utils;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Fabrica.Lorneren
{
    public class CleanUnavailability
    {
        [JsonProperty("datetimeBegin")]
        public string DatetimeBegin { get; set; }

        [JsonProperty("datetimeEnd")]
        public string DatetimeEnd { get; set; }
    }
}
