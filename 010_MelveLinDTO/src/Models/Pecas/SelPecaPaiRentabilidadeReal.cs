/*
 * Holds optional character flags for the new profitability calculation and for adding IPI, ICMS
 * variants and PIS/Cofins into it.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class SelPecaPaiRentabilidadeReal
    {
        public char? NovoCalcRentabilidade { get; set; }
        public char? SomarIpiValorVenda { get; set; }
        public char? SomarICMS { get; set; }
        public char? SomarICMSPartDestRem { get; set; }
        public char? SomarICMSDifalICMSub { get; set; }
        public char? SomarPisConfinsOut { get; set; }
    }
}
