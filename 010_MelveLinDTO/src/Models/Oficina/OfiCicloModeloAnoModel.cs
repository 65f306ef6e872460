/*
 * A year band for a cycle model: manufacture years and a sale-date range, linked to other records
 * by IdCicloModelo and IdPeriodico.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class OfiCicloModeloAnoModel
    {
        public int Id { get; set; }
        public int IdCicloModelo { get; set; }
        public int AnoIni { get; set; }
        public int AnoFim { get; set; }
        public DateTime DtaVendidaIni { get; set; }
        public DateTime DtaVendidaFim { get; set; }
        public int IdPeriodico { get; set; }
    }
}
