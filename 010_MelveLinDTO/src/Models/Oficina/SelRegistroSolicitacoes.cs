/*
 * Solicitação selection request whose Orcamento, SituacaoOS and Selecionados may be null.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class SelRegistroSolicitacoes
	{
		public int Empresa { get; set; }
		public int Revenda { get; set; }
		public long Contato { get; set; }
		public long? Orcamento { get; set; }
		public string? SituacaoOS { get; set; }
		public string? Selecionados { get; set; }
	}
}
