/*
 * Per-item summary values. QtdeSugerida, QtdeInformada, PrecoRepos and Giro are double, QtdeItens,
 * Entrega and Reserva are int, and ClassABC is text.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class RelatorioEmiteOrdemCompraDadosResumoModel
    {
        public double QtdeSugerida { get; set; }
        public int QtdeItens { get; set; }
        public double QtdeInformada { get; set; }
        public double PrecoRepos { get; set; }
        public string ClassABC { get; set; }
        public double Giro { get; set; }
        public int Entrega { get; set; }
        public int Reserva { get; set; }
    }
}
