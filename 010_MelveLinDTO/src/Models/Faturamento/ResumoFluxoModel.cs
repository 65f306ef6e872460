/*
 * One row per Fluxo with four origin counts, their Perc values and a Total, all held as doubles.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class ResumoFluxoModel
    {
        public string Fluxo { get; set; }
        public double Prospectado { get; set; }
        public double Oficina { get; set; }
        public double Espontaneo { get; set; }
        public double Retorno { get; set; }
        public double PercProspectado { get; set; }
        public double PercOficina { get; set; }
        public double PercEspontaneo { get; set; }
        public double PercRetorno { get; set; }
        /// <summary>
        /// The two Drive fields are strings, unlike the numeric counts above them.
        /// </summary>
        public string DriveRealizado { get; set; }
        public string DriveNaoRealizado { get; set; }
        public double Total { get; set; }
    }
}
