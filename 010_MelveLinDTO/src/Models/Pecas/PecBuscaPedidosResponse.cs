/*
 * Minimal result pairing an order number with one stock item.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecBuscaPedidosResponse
    {
        #region Atributos
        public string Pedido { get; set; }
        public int ItemEstoque { get; set; }
        #endregion
    }
}
