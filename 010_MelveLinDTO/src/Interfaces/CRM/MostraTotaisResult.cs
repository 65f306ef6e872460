/*
 * Three double totals; being binary floating point, values such as 0.1 are not held exactly.
 */
namespace MelveLin.DTO.Interfaces.CRM
{
    public class MostraTotaisResult
    {
        public double TotServicos { get; set; }
        public double TotPecas { get; set; }
        public double TotGeral { get; set; }
    }
}
