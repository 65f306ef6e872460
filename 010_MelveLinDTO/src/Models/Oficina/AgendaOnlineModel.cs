/*
 * Plain carrier of an online-agenda code, its scheduling date and a lead identifier string.
 */
using System;

namespace MelveLin.DTO.Models.Oficina
{
    public class AgendaOnlineModel
    {
        public string CodigoAgendaOnline { get; set; }

        public DateTime DtaAgendamento { get; set; }

        public string AgendaOnlineLeadId { get; set; }
    }
}
