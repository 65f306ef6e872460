/*
 * One line of IncluirPecaPedidoRequest: item, quantity ordered and unit price.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecaPedido
    {
        public int ItemEstoque { get; set; }

        public int QtdePedida { get; set; }

        public decimal PrecoUnitario { get; set; }
    }
}
