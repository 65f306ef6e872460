/*
 * Holds one transfer branch row: company, revenda and trade name.
 */
namespace MelveLin.DTO.Models.Pecas.TransfSimplificada
{
	public class FiliaisTransferenciaResultado
	{
		public int Empresa { get; set; }

		public int Revenda { get; set; }

		public string NomeFantasia { get; set; }
	}
}
