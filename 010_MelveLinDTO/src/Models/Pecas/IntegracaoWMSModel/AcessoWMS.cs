/*
 * Holds the WMS address and port, both kept as strings.
 */
namespace MelveLin.DTO.Models.Pecas.IntegracaoWMSModel
{
	public class AcessoWms
	{
		public string IpWms { get; set; }
		public string Porta { get; set; }
	}
}
