/*
 * Returns agenda parameters, the reception agenda list and a Resposta text; the list is null until
 * assigned.
 */
using MelveLin.DTO.Models.Peca;

namespace MelveLin.DTO.Models.Geral.Compartilhado
{
    public class BuscarAgendasResponse
    {
        public ParametrosAgendaModel ParametrosAgenda { get; set; }
        public List<AgendasRecepcaoModel> AgendasRecepcao { get; set; }
        public string Resposta { get; set; }
    }
}
