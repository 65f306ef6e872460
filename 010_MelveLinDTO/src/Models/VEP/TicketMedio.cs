/*
 * Monthly counter average-ticket series, created as an empty list.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.VEP
{
    public class TicketMedio
    {
        public List<VendaMensalModel> TicketMedioBalcao { get; set; } = new List<VendaMensalModel>();
    }
}
