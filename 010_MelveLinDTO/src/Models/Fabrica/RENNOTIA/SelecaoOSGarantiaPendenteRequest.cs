/*
 * Filter for pending warranty work orders. It has an optional date range, a selection type, an
 * optional work-order number range, a service-type filter, and company and dealer.
 */
namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class SelecaoOSGarantiaPendenteRequest
    {
        /// <summary>
        /// The bounds are nullable, so either range may be unset.
        /// </summary>
        public DateTime? DtaInicial { get; set; }
        public DateTime? DtaFinal { get; set; }
        public int TipoSelecaoOS { get; set; }
        public int? NroOSInicial { get; set; }
        public int? NroOSFinal { get; set; }
        public string FiltroTipoServico { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
    }
}
