/*
 * Holds an order value beside a supplier minimum value, both doubles, with supplier code and name,
 * Pedido, buyer, order supplier code, payment condition and a Tipo char.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class PedidoMinimoFordModel
    {
        public double ValPedido { get; set; }
        public int Fornecedor { get; set; }
        public double ValMinimoPedido { get; set; }
        public string DesFornecedor { get; set; }
        public string Pedido { get; set; }
        public string Comprador { get; set; }
        public int CodFornecPedido { get; set; }
        public int CondPagto { get; set; }
        public char Tipo { get; set; }
    }
}
