/*
 * Holds one parts line of an invoice: a stock item, description, quantity, and double amounts for
 * expected, average cost, discount and sale.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class ReturnItensNotaFiscalPecas
    {
        public int ItemEstqoue { get; set; }
        public string Descricao { get; set; }
        public string Item { get; set; }
        public double ValorDeveria { get; set; }
        public double ValorCustoMedio { get; set; }
        public double Quantidade { get; set; }
        public double ValorDesconto { get; set; }
        public double ValorVenda { get; set; }
    }
}
