/*
 * Carries the WMS address and port with a customer number and a reference for confirming a
 * receipt.
 */
namespace MelveLin.DTO.Models.Pecas.IntegracaoWMSModel
{
	public class ConfirmaRecebimentoWMSModel
	{
		public string IpWms { get; set; }
		public string Porta { get; set; }
		public string NumeroCliente { get; set; }
		public string Referencia { get; set; }
	}
}
