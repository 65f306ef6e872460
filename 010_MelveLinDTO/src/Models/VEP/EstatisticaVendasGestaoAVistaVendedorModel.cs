/*
 * Aggregated sales figures for one seller and one transaction-type code. It holds item and invoice
 * counts; sale, unit, discount and ValorDeveria values; two freight values; replacement and
 * average cost; and taxes.
 */
namespace MelveLin.DTO.Models.VEP
{
    public class EstatisticaVendasGestaoAVistaVendedorModel
    {
        public int Vendedor { get; set; }
        public char TipoDoTipoTransacao { get; set; }
        /// <summary>
        /// ItensVendidos is an int while QuantidadeDeItens is a decimal, so quantities may be
        /// fractional even though the item count is whole.
        /// </summary>
        public int ItensVendidos { get; set; }
        public decimal QuantidadeDeItens { get; set; }
        public decimal ValorVenda { get; set; }
        public decimal ValorUnitario { get; set; }
        public decimal ValorDesconto { get; set; }
        public decimal ValorDeveria { get; set; }
        public decimal ValorFrete { get; set; }
        public decimal ValorFretePf { get; set; }
        public decimal CustoReposicao { get; set; }
        public decimal CustoMedio { get; set; }
        public decimal ValorImpostos { get; set; }
        public int QuantidadeDeNotas { get; set; }
    }
}
