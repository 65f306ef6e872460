/*
 * Pairs a list of items (ItensAtualizacao) with one set of values (DadosAtualizacao), both
 * Required, for an update in an Empresa made by a Usuario.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Pecas
{
	public class PecFabricanteItemAtualizaRequest
	{
		[Required]
		public int Empresa { get; set; }
		[Required]
		public int Usuario { get; set; }
		/// <summary>
		/// Required rejects a null list but accepts an empty one.
		/// </summary>
		[Required]
		public List<PecFabricanteItemAtualizacao> ItensAtualizacao { get; set; }
		[Required]
		public PecFabricanteItemDadosAtualizacao DadosAtualizacao { get; set; }
	}

	public class PecFabricanteItemAtualizacao
	{
		public int ItemEstoque { get; set; }
		public string? ItemEstoquePub { get; set; }
		public string? CodigoTopmotive { get; set; }
	}

	/// <summary>
	/// Every field is nullable, so a caller can send only some of them.
	/// </summary>
	public class PecFabricanteItemDadosAtualizacao
	{
		public bool? AplicarTodasEmpresas { get; set; }
		public int? CodigoFabricante { get; set; }
		public string? Marca { get; set; }
		public int? Grupo { get; set; }
		public string? GrupoDesconto { get; set; }
		public int? Categoria { get; set; }
		public int? CodigoTributacaoE { get; set; }
		public int? CodigoTributacaoS { get; set; }
		public string? UnidadeMedida { get; set; }
	}
}
