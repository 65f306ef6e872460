/*
 * Declares closing an e-commerce order by its string id, with the status defaulting to INVOICED.
 */
namespace MelveLin.DTO.Interfaces.Pecas
{
    public interface IPecPedidoEcommerceModulo
    {
        void FechaPedidoEcommerce(int empresa, int revenda, string orderId, string status = "INVOICED");
    }
}
