/*
 * Holds the integer counters of a BuscaResgate summary row: fichas per stage from opened to
 * invoiced, then counts per reason category. BuscaResgateNivelResult and DadosBuscaResgateResult
 * inherit these counters, so a counter added here appears in both.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Results.Fabrica.Selrozo.Relatorios
{
    public class BuscaResgateItemResult
    {
        public int QtdFichasAbertas { get; set; }
        public int QtdFichasAgendadas { get; set; }
        public int QtdFichasPesquisadas { get; set; }
        public int QtdFichasResgatadas { get; set; }
        public int QtdFichasReagendadas { get; set; }
        public int QtdFichasVendaPerdida { get; set; }
        public int QtdFichasFaturadas { get; set; }
        public int QtdAvaliandoAProposta { get; set; }
        public int QtdMelhorarAvaliacaoUsado { get; set; }
        public int QtdMelhorarPrecoNovo { get; set; }
        public int QtdMelhorarCondPagamento { get; set; }
        public int QtdDisponibilidadeProduto { get; set; }
        public int QtdAguardandoLibFinanceira { get; set; }
        public int QtdAguardandoNovoModelo { get; set; }
        public int QtdOutros { get; set; }
        public int QtdComentario { get; set; }
    }
}
