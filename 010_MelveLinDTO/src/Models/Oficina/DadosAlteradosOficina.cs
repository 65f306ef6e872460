/*
 * Holds the editable Oficina solicitation data. It has service type and category codes with their
 * descriptions, the solicitation and observation texts, and a Situacao code that is never null.
 */
namespace MelveLin.DTO.Models.Oficina
{
	public class DadosAlteradosOficina
	{
		public string? TipoServico { get; set; }
		public string? DescTipoServico { get; set; }
		public int? CategoriaServico { get; set; }
		public string? DesCategoriaServico { get; set; }
		public char? TipoServicoOs { get; set; }
		public string? DesSolicitacao { get; set; }
		public string? DesObservacao { get; set; }
		public int Situacao { get; set; }
	}
}
