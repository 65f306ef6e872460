/*
 * One price-list row keyed by Empresa and ItemEstoque, with product text, codes, unit and a date.
 */
namespace MelveLin.DTO.Models.ImportacaoArquivo
{
    public class ListaDePrecoModel
    {
        public int Empresa { get; set; }
        public int ItemEstoque { get; set; }
        public decimal PrecoVenda { get; set; }
        public DateTime DataAtual { get; set; }
        public string DescricaoProduto { get; set; }
        public string EAN { get; set; }
        public int ItemEstoquePub { get; set; }
        public string NCM { get; set; }
        public string UnidadeMedida { get; set; }
        /// <summary>
        /// Held beside PrecoVenda, so old and new prices of the same row can be compared without a
        /// second lookup.
        /// </summary>
        public decimal PrecoVendaAnterior { get; set; }
    }
}
