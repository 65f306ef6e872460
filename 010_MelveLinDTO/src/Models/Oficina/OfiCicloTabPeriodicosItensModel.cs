/*
 * One item of a periodic table, linked by IdCicloTabPeriodico. It holds a revision type, labour,
 * mileage as a string, decimal months, a maintenance group, and an optional kit with its company.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class OfiCicloTabPeriodicosItensModel
    {
        public int GrupoManutencao { get; set; }
        public int Id { get; set; }
        public int? Kit { get; set; }
        public int IdCicloTabPeriodico { get; set; }
        public string TipoRevisaoServico { get; set; }
        public string Maodeobra { get; set; }
        public string Km { get; set; }
        public int EmpresaKit { get; set; }
        public decimal QtdMeses { get; set; }
    }
}
