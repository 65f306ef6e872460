/*
 * A caption string, Rentabilidade and three totals; every number is a double that reads 0 until
 * filled.
 */
namespace MelveLin.DTO.Interfaces.CRM
{
    public class MostraTotalPorTipoResult
    {
        public string TotalPorTipoCaption { get; set; }
        public double Rentabilidade { get; set; }
        public double TotServicosPorTipo { get; set; }
        public double TotPecasPorTipo { get; set; }
        public double TotGeralPorTipo { get; set; }
    }
}
