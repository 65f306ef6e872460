/*
 * Pairs an order item's new data with the key that identifies the stored record.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecItemPedidoEstruturaUpdateModel
    {
        public PecItemPedidoModel NovosDadosRegistro { get; set; }
        public PecItemPedidoBaseModel IdentificadorRegistro { get; set; }
    }
}
