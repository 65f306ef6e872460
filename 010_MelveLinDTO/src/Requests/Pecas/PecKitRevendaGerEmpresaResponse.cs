/*
 * Holds Empresa, Revenda, Kit and an optional RazaoSocial.
 */
namespace MelveLin.DTO.Requests.Pecas
{
	public class PecKitRevendaGerEmpresaResponse
	{
		public int Empresa { get; set; }
		public int Revenda { get; set; }
		public int Kit { get; set; }
		public string? RazaoSocial { get; set; }        
	}
}
