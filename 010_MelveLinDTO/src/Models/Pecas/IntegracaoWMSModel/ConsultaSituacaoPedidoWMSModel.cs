/*
 * Holds an integer Romaneio in DadosPedidos, and the WMS address, port, customer reference and
 * external number for an order status query.
 */
namespace MelveLin.DTO.Models.Pecas.IntegracaoWMSModel
{
	public class DadosPedidos
	{
		public int Romaneio { get; set; }
	}

	public class ConsultaSituacaoPedidoWMSModel
	{
		public string IpWms { get; set; }
		public string Porta { get; set; }
		public string ReferenciaCliente;
		public string NumeroExterno;
	}
}
