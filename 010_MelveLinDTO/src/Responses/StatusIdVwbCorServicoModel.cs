/*
 * A service status: numeric id, its description and a colour value.
 */
namespace MelveLin.DTO.Responses
{
    public class StatusIdVwbCorServicoModel
    {
        public int Id { get; set; }
        public string Descricao { get; set; }
        public string Cor { get; set; }
    }
}
