/*
 * Holds six optional tax totals as nullable decimals, so a missing figure stays null rather than
 * becoming 0.
 */
using MelveLin.DTO.Models.Oficina;

namespace MelveLin.DTO.Requests.Oficina
{
    public class ConsultaTotalImpostoModel
    {
        public decimal? BasePccCsll { get; set; }
        public decimal? ValorPccOs { get; set; }
        public decimal? TotalPisCofinsSt { get; set; }
        public decimal? TotalCsll { get; set; }
        public decimal? ValPisSt { get; set; }
        public decimal? ValCofinsSt { get; set; }
    }
}
