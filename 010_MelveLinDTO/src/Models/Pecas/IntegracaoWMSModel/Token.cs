/*
 * Holds an access token and its type, both named in lower snake case.
 */
namespace MelveLin.DTO.Models.Pecas.IntegracaoWMSModel
{
	public class Token
	{
		public string access_token { get; set; }
		public string token_type { get; set; }
	}
}
