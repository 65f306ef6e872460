/*
 * Holds two nullable single-character flags and two nullable numeric guarantee values for a part.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecaAutoGiroModel
    {
        public char? ZeraDemandaDiaria { get; set; }

        public char? ItemOriginal { get; set; }

        public double? GarantiaBalcao { get; set; }

        public double? BaseGarantia { get; set; }
    }
}
