/*
 * Pairs a description string with an integer count, Quantidade.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class MidiaLocalModel
    {
        public string DescMidia { get; set; }
        public int Quantidade { get; set; }
    }
}
