/*
 * Stores a subsidy percentage for one Periodo of a Subsidio, bounded by the integer Inicio and
 * Final values.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class SubsidioPeriodoModel
    {
        public int Empresa { get; set; }
        public string Subsidio { get; set; }
        public int Periodo { get; set; }
        public int Inicio { get; set; }
        public int Final { get; set; }
        public decimal PerSubsidio { get; set; }
    }
}
