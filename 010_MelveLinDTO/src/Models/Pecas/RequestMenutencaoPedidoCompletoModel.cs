/*
 * Pairs an order record with its purchase-order update data for one request.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class RequestMenutencaoPedidoCompletoModel
    {
        public PecPedidoModel Registro { get; set; }
        public AtualizaOrdemCompraModel RegistroCompra { get; set; }

    }
}
