/*
 * Holds minimum, average and maximum prices, nationwide and per state, as doubles; the class
 * itself enforces no ordering among them.
 */
namespace MelveLin.DTO.Requests.Mobile
{
    public class CotacaoRequest
    {
        public double PrecoMinBrasil { get; set; }
        public double PrecoMedBrasil { get; set; }
        public double PrecoMaxBrasil { get; set; }
        public double PrecoMinUf { get; set; }
        public double PrecoMedUf { get; set; }
        public double PrecoMaxUf { get; set; }
    }
}
