namespace MelveLin.DTO.Models.Oficina
{
    public class OfiDataAgendaModel
    {
        public decimal? QtdTempo { get; set; }
    }
}
