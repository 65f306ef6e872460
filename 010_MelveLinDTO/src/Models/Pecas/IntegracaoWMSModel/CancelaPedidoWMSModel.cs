/*
 * Carries the WMS address and port plus the number of the order to cancel.
 */
namespace MelveLin.DTO.Models.Pecas.IntegracaoWMSModel
{
	public class CancelaPedidoWMSModel
	{
		public string IpWms { get; set; }
		public string Porta { get; set; }
		public string NumeroPedido;
	}
}
