/*
 * Describes one part line of a quote. It carries the stock item code and its display code,
 * description, brand, quantity, unit, discount and total values, the optional stock on hand, and
 * optional request, entry and order numbers. Values are carried as given; none is derived here.
 */
namespace MelveLin.DTO.Models.Televendas
{
    public class OrcamentoPecaResult
    {
        public long ItemEstoque { get; set; }
        public string ItemEstoquePub { get; set; }
        public string DesItemEstoque { get; set; }
        public string NomeMarca { get; set; }
        public decimal Quantidade { get; set; }
        public decimal ValTotal { get; set; }
        public decimal? QuantidadeDisponivelEstoque { get; set; }
        public decimal ValUnitario { get; set; }
        public decimal ValDesconto { get; set; }
        public int? NroSolicitacao { get; set; }
        public int? NroLancamento { get; set; }
        public int? Ordem { get; set; }
    }
}
