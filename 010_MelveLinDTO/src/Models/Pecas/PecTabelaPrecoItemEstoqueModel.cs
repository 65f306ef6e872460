/*
 * Price of a stock item in a table with its date; item and table are strings here, unlike the int
 * keys above.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecTabelaPrecoItemEstoqueModel
    {
        public string Descricao { get; set; }
        public DateTime DtaPrecoAtual { get; set; }
        public int Empresa { get; set; }
        public string ItemEstoque { get; set; }
        public decimal Preco { get; set; }
        public string Tabela { get; set; }
    }
}
