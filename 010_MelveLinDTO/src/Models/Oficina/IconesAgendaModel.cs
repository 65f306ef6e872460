/*
 * An agenda icon with an Id, a description and a hint string.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class IconesAgendaModel
    {
        public int Id { get; set; }
        public string Descricao { get; set; }
        public string Hint { get; set; }
    }
}
