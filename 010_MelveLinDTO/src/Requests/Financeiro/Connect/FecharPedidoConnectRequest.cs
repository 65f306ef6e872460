/*
 * Carries only a Status string as the body for closing an order.
 */
namespace MelveLin.DTO.Requests.Financeiro.Connect
{
    public class FecharPedidoConnectRequest
    {
        public string Status { get; set; }

    }
}
