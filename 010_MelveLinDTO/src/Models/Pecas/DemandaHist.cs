/*
 * One stock history record of an item for an Empresa and Revenda, with ABC/XYZ classes, location
 * fields, demand figures by origin and many quantity buckets. Location appears twice, as plain
 * Locacao* fields and as nullable Locacao*A counterparts. Value-typed quantities and demands read
 * 0 when not set, while nullable ones stay null, so absence can be told apart from zero.
 */
using MelveLin.Utils;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
	public class DemandaHist
	{
		public int Empresa { get; set; }
		public int Revenda { get; set; }
		public int ItemEstoque { get; set; }
		/// <summary>
		/// These chars have no validation, and unset they hold '\0'.
		/// </summary>
		public char ClassAbc { get; set; }
		public char ClassXyz { get; set; }
		public string LocacaoZona { get; set; }
		public int LocacaoRua { get; set; } = 0;
		public int LocacaoEstante { get; set; } = 0;
		public string LocacaoPrateleira { get; set; }
		public int LocacaoNumero { get; set; } = 0;
		public decimal QtdUltEntrada { get; set; }
		public decimal QtdUltCompra { get; set; }
		public decimal DemandaMes { get; set; }
		public decimal DemandaMedia { get; set; }
		public decimal DemandaAjustada { get; set; }
		public decimal DemandaBalcao { get; set; } = 0;
		public decimal DemandaOficina { get; set; } = 0;
		public decimal DemandaTelemark { get; set; } = 0;
		public int OcorrenciaVendas { get; set; } = 0;
		public decimal QtdContabil { get; set; }
		public decimal QtdPedida { get; set; }
		public decimal QtdResOficina { get; set; }
		public decimal QtdNegociacao { get; set; }
		public decimal QtdAlocada { get; set; }
		public decimal QtdOrcada { get; set; }
		public decimal QtdLitigio { get; set; }
		public decimal QtdTransito { get; set; }
		public decimal QtdTerceiros { get; set; }
		public decimal QtdConferencia { get; set; }
		public decimal QtdComprometida { get; set; }
		public decimal QtdFabricacao { get; set; }

		/// <summary>
		/// TipoPrimEntrada is a plain char, so an unset value is '\0', which the whole-string
		/// pattern rejects; it has to be set to 'E' or 'N' to validate.
		/// </summary>
		[RegularExpression("[EN]", ErrorMessage = "E -> Compra de Emergência  N -> Compra Normal")]
		public char TipoPrimEntrada { get; set; }

		/// <summary>
		/// The same rule as TipoPrimEntrada applies: only 'F' or 'N' validates, and the '\0'
		/// default does not.
		/// </summary>
		[RegularExpression("[FN]", ErrorMessage = "F -> Fabricado (Frankstein)  N -> Normal")]
		public char TipoFabricacao { get; set; }
		public int OrdemTransacao { get; set; } = 0;
		public decimal? QtdReserva { get; set; }
		public decimal? PontoReposicao { get; set; }
		public decimal? EstoqueMedio { get; set; }
		public decimal? EstoqueMaximo { get; set; }
		public string? LocacaoZonaA { get; set; }
		public int? LocacaoRuaA { get; set; }
		public int? LocacaoEstanteA { get; set; }
		public string? LocacaoPrateleiraA { get; set; }
		public int? LocacaoNumeroA { get; set; }
		public decimal? PctMargemLucro { get; set; }
		public string? CodItemTransferencia { get; set; }
		public string? CodigoFci { get; set; }
		public decimal? PrcImportacaoCi { get; set; }
		public decimal? QtdPertenceTerceiros { get; set; }
		public decimal QtdBoutique { get; set; } = 0;
		public decimal QtdNegociacaoBoutique { get; set; } = 0;
		public decimal? QtdEntregaFutura { get; set; }
		public decimal? QtdVendaFutura { get; set; }
		public decimal? QtdOrdem { get; set; }

		/// <summary>
		/// This one is nullable, so null skips the pattern check, and a set value must be exactly
		/// 'S' or 'N'.
		/// </summary>
		[RegularExpression("[SN]", ErrorMessage = "S -> Sim  N -> Não")]
		public char? EnviadoDatalake { get; set; }
		public decimal? QtdeReposAtualAutopartVw { get; set; }
	}
}
