/*
 * Holds tax, expense and margin percentages under fuller names than the SelPecaPaiPrecoMinimo
 * fields.
 */
namespace MelveLin.DTO.Models.Pecas
{

    public class SelPecaPaiPrecoMinimoPctModel
    {
        public double PercentualImpostos { get; set; }
        public double PercentualDespesas { get; set; }
        public double PercentualMargem { get; set; }
    }
}
