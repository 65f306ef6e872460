/*
 * Plain settings carrier whose nullable char flags start as 'N', except CalculoPrecoAutomatico,
 * which starts as a space; PorcentagemLucro is text.
 */
namespace MelveLin.Pecas.Model
{
    public class PecParametrosDMSModelUltimaAquisicao
    {
        public char? CalculoPrecoAutomatico { get; set; } = ' ';
        public string PorcentagemLucro { get; set; }
        public char? ConsideraICMSRetidoARecolher { get; set; } = 'N';
        public char? ConsideraFretePorFora { get; set; } = 'N';
        public char? ConsideraTelaConsultaValor { get; set; } = 'N';
    }
}
