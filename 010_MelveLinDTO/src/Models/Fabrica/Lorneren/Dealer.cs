/*
 * JSON model for a dealer reply. Dealer pairs an int StatusCode with DealerAvailabilities, which
 * holds integer scheduling settings and a list of DealerRequest entries. Each DealerRequest gives
 * one WeekDay's start and end of day plus a first and last period. All times stay as unparsed
 * strings.
 */
using MelveLin.Utils;
using System;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Fabrica.Lorneren
{
    public class Dealer
    {
        public int StatusCode { get; set; }
        public DealerAvailabilities Content { get; set; }
    }

    public class DealerAvailabilities
    {
        [Newtonsoft.Json.JsonProperty("dmsProviderCode")]
        public string DmsProviderCode { get; set; }
        [Newtonsoft.Json.JsonProperty("dealerCode")]
        public string DealerCode { get; set; }
        [Newtonsoft.Json.JsonProperty("dealerName")]
        public string DealerName { get; set; }
        [Newtonsoft.Json.JsonProperty("consultantInterval")]
        public int ConsultantInterval { get; set; }
        [Newtonsoft.Json.JsonProperty("maxSchedulingInterval")]
        public int MaxSchedulingInterval { get; set; }
        [Newtonsoft.Json.JsonProperty("blockedDays")]
        public int BlockedDays { get; set; }
        /// <summary>
        /// C# does not allow a member to share its enclosing class's name, so a property called
        /// DealerAvailabilities would not compile here. The attribute keeps the JSON key while the
        /// C# name differs.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("dealerAvailabilities")]
        public List<DealerRequest> DealerAvailabilitiesAux { get; set; }
    }

    public class DealerRequest
    {
        /// <summary>
        /// Plain int: no range or day-numbering rule is enforced on it.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("weekDay")]
        public int WeekDay { get; set; }
        [Newtonsoft.Json.JsonProperty("startTimeDay")]
        public String StartTimeDay { get; set;}
        [Newtonsoft.Json.JsonProperty("endTimeDay")]
        public String EndTimeDay { get; set; }
        [Newtonsoft.Json.JsonProperty("startTimeFirstPeriod")]
        public String StartTimeFirstPeriod { get; set; }
        [Newtonsoft.Json.JsonProperty("endTimeFirstPeriod")]
        public String EndTimeFirstPeriod { get; set; }
        [Newtonsoft.Json.JsonProperty("startTimeLastPeriod")]
        public String StartTimeLastPeriod { get; set; }
        [Newtonsoft.Json.JsonProperty("endTimeLastPeriod")]
        public String EndTimeLastPeriod { get; set; }
    }

    public class DataCalendario
    {
        /// <summary>
        /// The property repeats the class name in lower case, which is legal because C# names are
        /// case-sensitive.
        /// </summary>
        public DateTime dataCalendario { get; set; }
    }
}
