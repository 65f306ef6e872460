/*
 * Holds decimal sale totals for PN and ST parts with their percentages; nothing here computes
 * them.
 */
namespace MelveLin.DTO.Models.Pecas.Compartilhado
{
    public class ValoresTotais
    {
        public decimal ValorTotalPecasPN { get; set; }
        public decimal ValorTotalPecasST { get; set; }
        public decimal ValorTotalVenda { get; set; }
        public decimal PercentualPN { get; set; }
        public decimal PercentualST { get; set; }
    }
}
