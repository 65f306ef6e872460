/*
 * Inventory status for the reader screen: current count, status text and color, and which of
 * start, continue and tally are enabled.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecDigitacaoContagemLeitorStatusInventarioResult
    {
        public int ContagemAtual { get; set; }
        public string Status { get; set; }
        public string StatusCor { get; set; }
        public bool IniciarContagem { get; set; }
        public bool ContinuarContagem { get; set; }
        public bool ApurarContagem { get; set; }
    }
}
