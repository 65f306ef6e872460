/*
 * Four decimal totals; Eficiencia is carried as a value, not computed here.
 */
namespace MelveLin.DTO.Requests.Oficina.CDT
{
    public class TotalizadoresModel
    {
        public decimal TotalHoras { get; set; }

        public decimal TotalTpr { get; set; }

        public decimal TotalVendido { get; set; }

        public decimal Eficiencia { get; set; }
    }
}
