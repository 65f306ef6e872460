/*
 * Holds the grid rows of cancelled solicitations together with a BotaoIncluirSolicitacao flag. The
 * list may be null.
 */
namespace MelveLin.DTO.Models.Oficina
{
	public class RetornaConsultaSolicitacaoCancelada
	{
		public List<ConsultaSolicitacaoCancelada>? DadosGrid { get; set; }
		public bool BotaoIncluirSolicitacao { get; set; }
	}
}
