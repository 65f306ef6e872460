/*
 * Holds the keys shared by the Oficina detail types: Empresa, Revenda, Contato, NroSolicitacao and
 * the acting Usuario.
 */
namespace MelveLin.DTO.Models.Oficina
{
	public class DetalhesOficinaRequest
	{
		public int Empresa { get; set; }

		public int Revenda { get; set; }

		public long Contato { get; set; }

		public int NroSolicitacao { get; set; }

		public int Usuario { get; set; }

	}
}
