/*
 * Nullable start and end times that CarregarAgendasApolloMecanicoResponse carries as
 * ParametrosAgenda.
 */
using System;

namespace MelveLin.DTO.Models.Oficina
{
    public class ParametrosAgendaMecanicoModel
    {
        public DateTime? HoraInicio { get; set; }

        public DateTime? HoraFim { get; set; }
    }
}
