/*
 * Parameters for sending visits. They give an optional date range, company and dealer, the visit
 * customer and URL, and whether the send was started by hand.
 */
namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class RennotiaParametroVisitasModel
    {
        public DateTime? DataI { get; set; }
        public DateTime? DataF { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string ClienteVisita { get; set; }
        public string UrlVisitas { get; set; }
        /// <summary>
        /// EnvioManual defaults to false.
        /// </summary>
        public bool EnvioManual { get; set; }
    }
}
