/*
 * Adds the Empresa, Revenda, Contato and NroSolicitacao keys to the editable fields inherited from
 * DadosAlteradosOficina.
 */
namespace MelveLin.DTO.Models.Oficina
{
	public class AlteraDadosDetalhesOficina : DadosAlteradosOficina
	{
		public int Empresa { get; set; }
		public int Revenda { get; set; }
		public long Contato { get; set; }
		public int NroSolicitacao { get; set; }
	}
}
