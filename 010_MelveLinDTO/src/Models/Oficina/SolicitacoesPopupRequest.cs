/*
 * A popup request keyed by Empresa, Revenda and Usuario. Contato and NroSolicitacao may be null.
 */
namespace MelveLin.DTO.Models.Oficina
{
	public class SolicitacoesPopupRequest
	{
		public int Empresa { get; set; }

		public int Revenda { get; set; }

		public long? Contato { get; set; }
		public int? NroSolicitacao { get; set; }
		public int Usuario { get; set; }
	}
}
