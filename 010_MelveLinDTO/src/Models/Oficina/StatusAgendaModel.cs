/*
 * Describes one status with a Descricao, its Cor and Borda values and a string Id.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class StatusAgendaModel
    {
        public string Descricao { get; set; }
        public string Cor { get; set; }
        public string Borda { get; set; }
        public string Id { get; set; }
    }
}
