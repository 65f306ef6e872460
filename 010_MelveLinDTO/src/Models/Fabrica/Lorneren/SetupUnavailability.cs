/*
 * Has the same begin and end pair as CleanUnavailability, but both strings are marked nullable
 * here.
 */
using MelveLin.Utils;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Fabrica.Lorneren
{
    public class SetupUnavailability
    {
        [JsonProperty("datetimeBegin")]
        public string? DatetimeBegin { get; set; }

        [JsonProperty("datetimeEnd")]
        public string? DatetimeEnd { get; set; }
    }
}
