/*
 * Pairs an NroOs with one NroSolicitacao; both default to 0.
 */
namespace MelveLin.DTO.Results.Fabrica.Scania
{
	public class ScaOsSolicitacaoFechada
	{
		public int NroOs {  get; set; }

		public int NroSolicitacao { get; set; }
	}
}
