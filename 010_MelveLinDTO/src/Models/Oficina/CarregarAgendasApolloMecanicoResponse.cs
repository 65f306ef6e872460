/*
 * Bundles what a mechanic agenda load returns: the time-window parameters, each mechanic's
 * available slots, the status legends and the icons. Every list stays null until assigned.
 */
using MelveLin.Oficina.CheckinOficina;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Oficina
{
    public class CarregarAgendasApolloMecanicoResponse
    {
        public ParametrosAgendaMecanicoModel ParametrosAgenda { get; set; }

        public List<ObterOfiHorarioMecanicoDisponivel> HorariosMecanicos { get; set; }

        public List<StatusAgendaModel> Legendas { get; set; }

        public List<IconesAgendaModel> IconesAgenda { get; set; }
    }
}
