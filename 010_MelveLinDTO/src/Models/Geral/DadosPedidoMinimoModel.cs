/*
 * Supplier minimum order data for one stock item; QtdePedida is an optional double and
 * ValMinimoPedido a decimal.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class DadosPedidoMinimoModel
    {
        public int CodFornecedor { get; set; }
        public int ItemEstoque { get; set; }
        public double? QtdePedida { get; set; }
        public string DesFornecedor { get; set; }
        public decimal ValMinimoPedido { get; set; }
    }
}
