/*
 * Holds seller totals as decimals, covering sales, costs, taxes, freight, objectives and
 * rentabilidade values, plus the seller code and a nullable name.
 */
namespace MelveLin.DTO.Models.Gerencial.Pecas
{
    public class PecasVendasVendedorModel
    {
        public decimal Vendas { get; set; }
        public decimal Custos { get; set; }
        public decimal Impostos { get; set; }
        public decimal Frete { get; set; }
        public decimal FretePF { get; set; }
        /// <summary>
        /// Fretes sits beside Frete and FretePF but is not derived from them in this class, so
        /// whoever fills it must set it directly.
        /// </summary>
        public decimal Fretes { get; set; }
        public decimal DiferencaValor { get; set; }
        public decimal ValorDeveria { get; set; }
        public decimal Rentab { get; set; }
        public decimal RentabPercentual { get; set; }
        public decimal Rentabilidade { get; set; }
        public decimal PrecoPublico { get; set; }
        public decimal CustoFinanceiro { get; set; }
        public decimal VendasMesAnterior { get; set; }
        public string? NomeVendedor { get; set; }
        public int Vendedor { get; set; }
        public decimal ValorObjetivo { get; set; }
        public decimal QuantidadeObjetivo { get; set; }
        public decimal LucroObjetivo { get; set; }
        public decimal RentabilidadePercentual { get; set; }
    }
}
