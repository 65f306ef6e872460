/*
 * One order line with company, dealer, order and sequence keys. It carries selection state,
 * quantities (ordered, back-ordered, served, selected), dates, pricing and dealer status. Most
 * quantities are non-nullable ints that read as zero when unset. The outgoing invoice number, the
 * substitute item and the discount percentage are nullable.
 */
namespace MelveLin.DTO.Models.Parcerias
{
    public class CumpasPedidoItem
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public string Pedido { get; set; }
        public int Sequencia { get; set; }
        public string SituacaoItem { get; set; }
        /// <summary>
        /// Null until an outgoing invoice exists for the line.
        /// </summary>
        public int? Numero_nota_saida { get; set; }
        public int ItemEstoqueTorlalor { get; set; }
        public string ItemEstoquePub { get; set; }
        public int? ItemSubstitutoTorlalor { get; set; }
        /// <summary>
        /// Selection flag kept as a string, not a bool.
        /// </summary>
        public string Selecionado { get; set; }
        public DateTime DataPedido { get; set; }
        public int QtdePedida { get; set; }
        public int QtdeBO { get; set; }
        public int QtdeAtendida { get; set; }
        public int QtdeSelecao { get; set; }
        public DateTime DataEntrega { get; set; }
        public string TipoPedido { get; set; }
        public string PedidoDN { get; set; }
        public int LinhaFabrica { get; set; }
        public DateTime DataRecebPedido { get; set; }
        public DateTime DataSelecao { get; set; }
        public string DealerCode { get; set; }
        public string OrderStatus { get; set; }
        public string DescricaoItem { get; set; }
        public decimal QuantidadeEmbalagem { get; set; }
        public decimal PrecoPublico { get; set; }
        /// <summary>
        /// Nullable, so "no discount given" differs from a 0 percent discount.
        /// </summary>
        public decimal? PercentualDesconto { get; set; }
    }
}
