/*
 * Holds the technical details of one solicitation. It inherits five peça causadora slots and adds
 * keys, NroOrcamento, service type, Situacao and five AssistenciaTecnica codes. It also carries
 * failure and causer codes, each with a description.
 */
namespace MelveLin.DTO.Models.Oficina
{
	public class RetornaDetalhesOficinaTecnica : DadosPecaCausadoraModel
	{
		public int Empresa { get; set; }
		public int Revenda { get; set; }
		public long Contato { get; set; }
		public int NroSolicitacao { get; set; }
		public long? NroOrcamento { get; set; }
		public string? TipoServico { get; set; }
		public string? DesTipoServico { get; set; }
		public char? TipoSolicitacao { get; set; }
		public int Situacao { get; set; }
		/// <summary>
		/// These codes are numbered 1 to 5, like the inherited DadosPecaCausadoraModel slots.
		/// </summary>
		public int? AssistenciaTecnica1 { get; set; }
		public int? AssistenciaTecnica2 { get; set; }
		public int? AssistenciaTecnica3 { get; set; }
		public int? AssistenciaTecnica4 { get; set; }
		public int? AssistenciaTecnica5 { get; set; }
		public int? CodFalha { get; set; }
		public string? DesFalha { get; set; }
		public char? CausadorProblema { get; set; }
		public string? DesCausadorProblema { get; set; }


	}
}
