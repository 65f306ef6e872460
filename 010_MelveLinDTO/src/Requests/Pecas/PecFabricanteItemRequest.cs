/*
 * A filter on Empresa with optional Fabricante, Marca and Grupo strings.
 */
namespace MelveLin.DTO.Requests.Pecas
{
	public class PecFabricanteItemRequest
	{
		public int Empresa { get; set; }

		public string? Fabricante { get; set; } 

		public string? Marca { get; set; }
		
		public string? Grupo { get; set; }
	}
}
