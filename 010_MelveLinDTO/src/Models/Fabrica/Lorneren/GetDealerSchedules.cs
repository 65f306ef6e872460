/*
 * Holds one page of dealer schedules with the total results, the page number and the page count.
 * The lowercase property names carry no JsonProperty attributes.
 */
using MelveLin.Utils;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Fabrica.Lorneren
{
    public class GetDealerSchedules
    {
        public List<EnvioAgendamento>? dealerSchedules { get; set; }
        public int totalResults { get; set; }
        public int page { get; set; }
        public int totalPages { get; set; }
    }
}
