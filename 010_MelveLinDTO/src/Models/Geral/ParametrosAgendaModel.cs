using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Responses;

namespace MelveLin.DTO.Models.Geral
{
    /// <summary>
    /// Schedule board settings: the *DB values as read from OFI_HORARIO_RECEPCAO (service time,
    /// first start, last end), the interval in minutes worked out from IntervaloDB, and the legend
    /// (statuses, icons, VW service colours) the board may show.
    /// </summary>
    public class ParametrosAgendaModel
    {
        public DateTime IntervaloDB { get; set; }
        public DateTime HoraInicioDB { get; set; }
        public DateTime HoraFimDB { get; set; }
        public int Intervalo { get; set; }
        public string Marca { get; set; }
        public string TipoMarca { get; set; }
        public List<StatusAgendaModel> StatusAgenda { get; set; } = new List<StatusAgendaModel>();
        public List<IconesAgendaModel> IconesAgenda { get; set; } = new List<IconesAgendaModel>();
        public List<StatusIdVwbCorServicoModel> StatusIdVwbCorServico { get; set; } = new List<StatusIdVwbCorServicoModel>();
    }
}
