/*
 * Identification block of a ServiceOrder under the "Ide" key. It carries the order number, the
 * consultant, opening, scheduling, close, cancel and delivery dates, the promised deadline and the
 * status. The dates on string properties are kept as text, so Newtonsoft does not parse them and
 * their format is whatever the JSON carries.
 */
using MelveLin.Utils;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Fabrica.Renault
{
    #region IdeServiceOrders

    public class IdeServiceOrders
    {
        [JsonProperty("ClWait")]
        public string ClWait { get; set; }

        [JsonProperty("ClReturn")]
        public string ClReturn { get; set; }

        [JsonProperty("CPFConsultant")]
        public string CpfConsultant { get; set; }

        [JsonProperty("DateOpening")]
        public string DateOpening { get; set; }

        [JsonProperty("DateSched")]
        public string DateSched { get; set; }

        /// <summary>
        /// DateCancel, DateDelivery and NameRespSchedu are typed object, so they accept null or any
        /// token type. With default settings a date-shaped string arriving here may be read as a
        /// DateTime instead of a string.
        /// </summary>
        [JsonProperty("DateCancel")]
        public object DateCancel { get; set; }

        [JsonProperty("DateDelivery")]
        public object DateDelivery { get; set; }

        [JsonProperty("DateClose")]
        public string DateClose { get; set; }

        [JsonProperty("NameConsultant")]
        public string NameConsultant { get; set; }

        [JsonProperty("NameDelivery")]
        public string NameDelivery { get; set; }

        [JsonProperty("NameRespSchedu")]
        public object NameRespSchedu { get; set; }

        [JsonProperty("Num")]
        public string Num { get; set; }

        [JsonProperty("PromDeadline")]
        public string PromDeadline { get; set; }

        /// <summary>
        /// Lower-case key; a null Status is left out when serializing.
        /// </summary>
        [JsonProperty("status", NullValueHandling = NullValueHandling.Ignore)]
        public string Status { get; set; }

        [JsonProperty("VerProc")]
        public string VerProc { get; set; }
    }
    #endregion
}
