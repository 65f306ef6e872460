/*
 * Orcamento models. OfiOrcamentoBaseModel holds the header keys, dates and the two discount pairs.
 * OfiOrcamentoModel adds status, flags, totals and lists of pecas, servicos and mecanicos. The
 * flags arrive as raw char columns that are hidden from Newtonsoft JSON and exposed as bool
 * properties. The piece and service item types repeat that pattern for APROVADO. TotalItensModel
 * groups four item totals.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Oficina
{
	public class OfiOrcamentoBaseModel
	{
		public int Empresa { get; set; }
		public int Revenda { get; set; }
		public long Contato { get; set; }
		public int Orcamento { get; set; }
		public DateTime? DataInicio { get; set; }
		public DateTime? DataFim { get; set; }
		public DateTime? DataValidade { get; set; }
		public decimal PercentualDescontoPeca { get; set; }
		public decimal ValorDescontoPeca { get; set; }
		public decimal PercentualDescontoServico { get; set; }
		public decimal ValorDescontoServico { get; set; }
	}

	public class OfiOrcamentoModel : OfiOrcamentoBaseModel
	{
		public DateTime DataOrcamento { get; set; }
		public int Situacao { get; set; }

		/// <summary>
		/// Hidden from JSON, so clients see only Situacao and SituacaoDescricao.
		/// </summary>
		[JsonIgnore]
		public int SituacaoReal { get; set; }

		public string? SituacaoDescricao { get; set; }

		[JsonIgnore]
		public char? FRANQUIA { get; set; }

		[JsonIgnore]
		public bool Franquia => (int?)(FRANQUIA ?? 0) == 'S';
		public decimal ValorFranquia { get; set; }

		[JsonIgnore]
		public char? FORMA_PAGAMENTO { get; set; }

		[JsonIgnore]
		public bool FormaPagamento => (int?)(FORMA_PAGAMENTO ?? 0) == 'S';

		[JsonIgnore]
		public char? APROVADO { get; set; }

		/// <summary>
		/// Unlike Franquia and FormaPagamento, this bool has no JsonIgnore, so clients receive the
		/// approval state as true or false.
		/// </summary>
		public bool Aprovado => (int?)(APROVADO ?? 0) == 'S';

		public long? Aprovacao { get; set; }

		/// <summary>
		/// Unlike APROVADO, this raw char has no bool counterpart in this class.
		/// </summary>
		[JsonIgnore]
		public char? AprovadoCliente { get; set; }

		[JsonIgnore]
		public int Usuario { get; set; }
		public string? Observacao { get; set; }

		public decimal Total { get; set; }
		public decimal TotalPecas { get; set; }
		public decimal TotalServicos { get; set; }
		public decimal TotalBruto { get; set; }
		public decimal ValorPcc { get; set; }
		public decimal ValorIss { get; set; }
		public decimal ValorIcmsDesconto { get; set; }

		/// <summary>
		/// The three lists start empty rather than null.
		/// </summary>
		public List<PecasOrcamentoModel> Pecas { get; set; } = new List<PecasOrcamentoModel>();
		public List<ServicosOrcamentoModel> Servicos { get; set; } = new List<ServicosOrcamentoModel>();
		public List<OfiMecanicoModel> Mecanicos { get; set; } = new List<OfiMecanicoModel>();
	}

	/// <summary>
	/// Piece item of an orcamento, built on OfiPecaSolicitadaModel.
	/// </summary>
	public class PecasOrcamentoModel : OfiPecaSolicitadaModel
    {
		//Aprovado converte para bool apartir do valor do banco char(1)
		[JsonIgnore]
		public char APROVADO { get; set; }
		public bool Aprovado => APROVADO == 'S';

		public string? ItemEstoquePublico { get; set; }
		public string? Descricao { get; set; }

		[JsonIgnore]
		public char? IPI_VENDA { get; set; }
		/// <summary>
		/// Same null-to-0 comparison as Franquia: true only for 'S'.
		/// </summary>
		public bool IpiVenda => (int?)(IPI_VENDA ?? 0) == 'S';

		public decimal AliquotaIpi { get; set; }
		public decimal? PctPisImporta { get; set; }
		public decimal ValIpi { get; set; }
		public decimal Total { get; set; }
		public bool PermiteDesconto { get; set; }
		public string? TipoServicoSolicitacao { get; set; }

		[JsonIgnore]
		public char? ACRESCIMO_DESCONTO { get; set; }
		public decimal ValIcmsRetido { get; set; }
		public decimal ValIcmsDesconto { get; set; }

		public decimal? ValIcmsNormal { get; set; }
		public string? SituacaoDescricao { get; set; }

		public string? GrupoDesconto { get; set; }
		/// <summary>
		/// Reads and writes the same APROVADO backing value. This gives JSON clients the raw char,
		/// which APROVADO itself does not serialize, and lets them set it.
		/// </summary>
		public char Aprovado2 { get { return this.APROVADO; } set { this.APROVADO = value; } }
	}

	/// <summary>
	/// Service item of an orcamento, built on OfiServicoSolicitadoModel, using the same APROVADO
	/// char-to-bool mapping as the piece item.
	/// </summary>
	public class ServicosOrcamentoModel : OfiServicoSolicitadoModel
	{
		[JsonIgnore]
		public char APROVADO { get; set; }
		public bool Aprovado => APROVADO == 'S';
		public string? MaoDeObra { get; set; }
		public string? ModeloServico { get; set; }

		//Colocarei o Double pois o Front recebe como Double pois estava assim no model original.
		public double Total { get; set; }
		public bool PermiteDesconto { get; set; }
		public decimal ValorIss { get; set; }

		[JsonIgnore]
		public char? ACRESCIMO_DESCONTO { get; set; }
		public string? TipoServicoSolicitacao { get; set; }
		/// <summary>
		/// Alias of APROVADO that carries the raw char through JSON in both directions.
		/// </summary>
		public char Aprovado2 { get { return this.APROVADO; } set { this.APROVADO = value; } }
	}

	public class TotalItensModel
	{
		public decimal TotalItem { get; set; }
		public decimal TotalICMSDesconto { get; set; }
		public decimal TotalISS { get; set; }
		public decimal TotalISSRetido { get; set; }
	}
}
