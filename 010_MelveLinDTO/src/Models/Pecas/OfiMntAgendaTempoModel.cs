namespace MelveLin.DTO.Models.Pecas
{
    public class OfiMntAgendaTempoModel
    {
        public bool Tempo { get; set; }
    }
}
