/*
 * Returns a list of OfiMntAgendaTempoModel rows together with one AgendaTempoTotalizadoresModel
 * object.
 */
using MelveLin.DTO.Models.Fabrica.RTPT;
using MelveLin.DTO.Models.Pecas;

namespace MelveLin.DTO.Models.Oficina
{
    public class AgendaTempoResponseModel
    {
        public List<OfiMntAgendaTempoModel> ListaAgendamentos { get; set; }
        public AgendaTempoTotalizadoresModel Totalizadores { get; set; }
    }
}
