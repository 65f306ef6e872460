/*
 * Whether to go on to entry, plus the count origin text.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecDigitacaoContagemLeitorAbaDigitacaoResult
    {
        public string TextoOrigemContagem { get; set; }
        public bool ProsseguirParaDigitacao { get; set; }
    }
}
