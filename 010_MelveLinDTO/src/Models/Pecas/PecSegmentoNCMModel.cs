/*
 * NCM segment code and description.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecSegmentoNCMModel
    {
        public int CodSegmentoNCM { get; set; }
        public string DescricaoSegmentoNCM { get; set; }
    }
}
