/*
 * Pairs a one-character division value with its parent description.
 */
namespace MelveLin.DTO.Models.Contabilidade
{
    public class DivisaoPai
    {
        public char ValueDivisao { get; set; }
        public string DescricaoDivisaoPai { get; set; }
    }
}
