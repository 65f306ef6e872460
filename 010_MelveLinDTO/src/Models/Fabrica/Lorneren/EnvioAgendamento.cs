/*
 * Describes a service schedule exchanged as JSON: origin, dealer and consultant codes, date and
 * time, protocol references and status, the customer, and optional service orders, services,
 * facilities and cancellation reason. RecebidoLorneren extends it with paging counts, and
 * GetDealerSchedules holds a list of it.
 */
using MelveLin.Utils;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Fabrica.Lorneren
{
    public class EnvioAgendamento
    {
        [JsonProperty("origin")]
        public string Origin { get; set; }

        [JsonProperty("dealerCode")]
        public string DealerCode { get; set; }

        [JsonProperty("consultantCode")]
        public string? ConsultantCode { get; set; }

        /// <summary>
        /// The schedule date and time travel as a string, so this type does not check their format.
        /// </summary>
        [JsonProperty("dateTimeSchedule")]
        public string DateTimeSchedule { get; set; }

        [JsonProperty("roaServiceCode")]
        public string? RoaServiceCode { get; set; }

        [JsonProperty("customerVoice")]
        public string? CustomerVoice { get; set; }

        [JsonProperty("scheduleProtocol")]
        public string ScheduleProtocol { get; set; }

        [JsonProperty("scheduleProtocolReference")]
        public string? ScheduleProtocolReference { get; set; }

        [JsonProperty("statusSchedule")]
        public string? StatusSchedule { get; set; }

        [JsonProperty("dealerScheduleCode")]
        public string DealerScheduleCode { get; set; }

        /// <summary>
        /// These lists and ReasonCancellation are marked nullable, so consumers should expect them
        /// to be absent on a schedule.
        /// </summary>
        [JsonProperty("dealerServiceOrders")]
        public List<OrdemServico>? DealerServiceOrders { get; set; }

        [JsonProperty("customer")]
        public Customer Customer { get; set; }

        [JsonProperty("scheduleServices")]
        public List<ScheduleServices>? ScheduleServices { get; set; }

        [JsonProperty("scheduleFacilities")]
        public List<ScheduleFacilities>? ScheduleFacilities { get; set; }

        [JsonProperty("reasonCancellation")]
        public ReasonCancellation? ReasonCancellation { get; set; }
    }
}
