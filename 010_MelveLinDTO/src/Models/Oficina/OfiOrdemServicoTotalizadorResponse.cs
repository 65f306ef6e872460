/*
 * Holds the summary figures for a list of orders: record count and average days as preformatted
 * strings, then nullable decimal totals. Each kind (Externo, Interno, Garantia, Revisao) has an
 * overall, pecas and servicos total plus open and invoiced values. These are followed by the grand
 * totals, the subtotal, the franchise discount and the net amount. A null value tells a consumer
 * the figure was not supplied, which differs from 0.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class OfiOrdemServicoTotalizadorResponse
    {
        public string QuantidadeRegistros { get; set; }
        public string MediaDias { get; set; }
        public decimal? ValorTotalExterno { get; set; }
        public decimal? ValorTotalExternoPecas { get; set; }
        /// <summary>
        /// The Externo service total is spelled ValorTotalExternoServico, in the singular, while
        /// the other kinds use Servicos; each name must be matched exactly.
        /// </summary>
        public decimal? ValorTotalExternoServico { get; set; }
        public decimal? ValorTotalInterno { get; set; }
        public decimal? ValorTotalInternoPecas { get; set; }
        public decimal? ValorTotalInternoServicos { get; set; }
        public decimal? ValorTotalGarantia { get; set; }
        public decimal? ValorTotalGarantiaPecas { get; set; }
        public decimal? ValorTotalGarantiaServicos { get; set; }
        public decimal? ValorTotalRevisao { get; set; }
        public decimal? ValorTotalRevisaoPecas { get; set; }
        public decimal? ValorTotalRevisaoServicos { get; set; }
        public decimal? ValorTotalPecas { get; set; }
        public decimal? ValorTotalServicos { get; set; }
        public decimal? SubTotal { get; set; }
        public decimal? ValorTotalDescontoFranquia { get; set; }
        public decimal? ValorTotalLiquido { get; set; }
        public decimal? ValorExternoAberto { get; set; }
        public decimal? ValorExternoFaturado { get; set; }
        public decimal? ValorInternoAberto { get; set; }
        public decimal? ValorInternoFaturado { get; set; }
        public decimal? ValorGarantiaAberto { get; set; }
        public decimal? ValorGarantiaFaturado { get; set; }
        public decimal? ValorRevisaoAberto { get; set; }
        public decimal? ValorRevisaoFaturado { get; set; }
    }
}
