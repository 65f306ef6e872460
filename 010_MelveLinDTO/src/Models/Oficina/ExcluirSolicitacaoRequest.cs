/*
 * A request to delete one solicitation, identified by four keys, with an optional ConfirmaExclusao
 * text.
 */
namespace MelveLin.DTO.Models.Oficina
{
	public class ExcluirSolicitacaoRequest
	{
		public int Empresa { get; set; }
		public int Revenda { get; set; }
		public long Contato { get; set; }
		public int NroSolicitacao { get; set; }
		public string? ConfirmaExclusao { get; set; }
	}
}
