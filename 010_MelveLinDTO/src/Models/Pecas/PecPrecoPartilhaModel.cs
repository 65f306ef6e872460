/*
 * Pairs a double surcharge with a bool telling callers whether it applies.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecPrecoPartilhaModel
    {
        public double PrecoAcrescimoPartilha { get; set; }

        public bool CalculaPrecoPArtilha { get; set; }
    }
}
