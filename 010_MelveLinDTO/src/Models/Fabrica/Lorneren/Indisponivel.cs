/*
 * Describes one unavailable period read from JSON. Every field is a nullable string, so a missing
 * consultant code or time stays null.
 */
using MelveLin.Utils;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Fabrica.Lorneren
{
    public class Indisponivel
    {
        [JsonProperty("consultantCode")]
        public string? ConsultantCode { get; set; }

        [JsonProperty("datetimeBegin")]
        public string? DatetimeBegin { get; set; }

        [JsonProperty("datetimeEnd")]
        public string? DatetimeEnd { get; set; }
    }
}
