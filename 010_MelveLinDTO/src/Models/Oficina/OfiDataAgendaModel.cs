/*
 * Holds only a nullable time quantity for the agenda.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class OfiDataAgendaModel
    {
        public int? QtdTempo { get; set; }
    }
}
