/*
 * Optional set of prices held as double? values, with a nullable current-price date.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecItemEstoquePrecosModel
    {
        public double? PrecoAVista { get; set; }
        public double? PrecoGarantia { get; set; }
        public double? PrecoPublicoAtual { get; set; }
        public DateTime? DataPrecoAtual { get; set; }
    }
}
