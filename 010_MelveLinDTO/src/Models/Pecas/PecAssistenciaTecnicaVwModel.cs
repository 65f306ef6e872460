/*
 * Pairs a numeric code with its description for one technical assistance entry.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecAssistenciaTecnicaVwModel
    {
        public int Codigo { get; set; }
        public string Descricao { get; set; }
    }
}
