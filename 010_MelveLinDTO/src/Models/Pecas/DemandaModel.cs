/*
 * Item filter and item master shapes. DemandaFiltroModel narrows a search by Empresa plus an
 * optional manufacturer code, numeric code or description. DemandaModel carries one stock item's
 * full registration, with descriptive, tax, status, substitution and pricing fields. Most of them
 * are nullable, so an absent value stays null. Its validation attributes constrain single-letter
 * codes and require ItemEstoquePub and UnidadeMedida.
 */
using MelveLin.Utils;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
	#region Dto de Entrada (Body/Rota)
	public class DemandaFiltroModel
	{
		/// <summary>
		/// Empresa is a non-nullable int, so it always carries a value (0 when omitted), while the
		/// other three filters are optional.
		/// </summary>
		public int Empresa { get; set; }

		public string? CodigoFabricante { get; set; }
		public int? Codigo { get; set; }
		public string? DescricaoItem { get; set; }
	}
	#endregion

	#region Dtos de Resposta (Importantsýncia/Necessidade)
	public class DemandaModel
	{
		/// <summary>
		/// Both Empresa and ItemEstoque carry [Key], so the pair identifies one record rather than
		/// either field alone.
		/// </summary>
		[Key]
		public int Empresa { get; set; }

		[Key]
		public int ItemEstoque { get; set; }

		public string? Marca { get; set; }
		public int Grupo { get; set; }
		public string? GrupoDesconto { get; set; }

		/// <summary>
		/// By default, Required on a string rejects null, empty and whitespace-only text.
		/// </summary>
		[Required]
		public string ItemEstoquePub { get; set; }
		public string? CodigoInvertido { get; set; }
		public string? DesItemEstoque { get; set; }
		/// <summary>
		/// AliquotaIpi, QtdEmbalagem, PesoItem and the two tax codes are value types, so they read
		/// 0 rather than null when absent.
		/// </summary>
		public decimal AliquotaIpi { get; set; }
		public decimal QtdEmbalagem { get; set; }
		public decimal PesoItem { get; set; }
		public int CodigoTributacaoE { get; set; }
		public int CodigoTributacaoS { get; set; }
		
		[Required]
		public string UnidadeMedida { get; set; }
		public int Categoria { get; set; }

		/// <summary>
		/// Excecao is a string, so the whole-string match allows only 'S' or 'N'. Longer text such
		/// as 'SN' fails, and null or empty skips the check.
		/// </summary>
		[RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
		public string? Excecao { get; set; }
		public int? UsuarioExcecao { get; set; }
		public string? UtilizacaoItem { get; set; }
		public DateTime? DtaPrecoAtual { get; set; }
		public int? CodigoItemFilial { get; set; }
		public decimal? IndiceDePreco { get; set; }
		public long? PosicaoFiscal { get; set; }
		public decimal? PesoEmbalagem { get; set; }
		public decimal? BasePis { get; set; }
		public decimal? BaseCofins { get; set; }
		public string? SistCodificacaoMb { get; set; }
		public string? Sazonal { get; set; }

		[RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
		public string? IpiVenda { get; set; }

		/// <summary>
		/// Situacao is a plain char: unset it holds '\0', which fails the pattern, so only 'A', 'E'
		/// or 'S' validates.
		/// </summary>
		[RegularExpression("[AES]", ErrorMessage = "A -> Ativo  E -> Excluído  S -> Substituido")]
		public char Situacao { get; set; }
		public string? CanceladoFabrica { get; set; }
		public string? StatusGmb { get; set; }
		public string? AutogiroGmb { get; set; }
		public string? DemandaDiariaGmb { get; set; }
		public string? ItemEdicao { get; set; }
		public int? ItemEstoqueAnterior { get; set; }
		public int? ItemEstoqueSubstituto { get; set; }
		public string? AcrescimoDesconto { get; set; }
		public string? ItemDeFabrica { get; set; }
		public string? Fornecedor { get; set; }
		public string? CodigoReferenciaFabrica { get; set; }
		public string? LoteEconomico { get; set; }
		
		[RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
		public string? PecaDsh { get; set; }
		public string? CodReferenciaRennotia { get; set; }
		public string? CancelDistrib { get; set; }
		public int? StatusIxvivan { get; set; }
		public decimal? PctPisImporta { get; set; }
		public decimal? PctCofinsImporta { get; set; }
		public int? CodProdutoAnp { get; set; }
		public int? CodCaracteristicaAnp { get; set; }
		public int? CodAfericaoAnp { get; set; }
		public int? CodUnidMedCaractAnp { get; set; }
		public decimal? MassaEspecifica { get; set; }
		public string? ArredondaTrunca { get; set; }
		
		/// <summary>
		/// As a nullable char, null passes; otherwise only 'P' or 'T' is accepted.
		/// </summary>
		[RegularExpression("[PT]", ErrorMessage = "P -> Própria  T -> Terceiros")]
		public char? ManufaturaPropriaTerceiros { get; set; }
		
		public string? DepositoPrefAtendFord { get; set; }
		public string? ClasseFabrica { get; set; }
		public string? CodEanGtin { get; set; }
		public string? CodEanTribGtin { get; set; }
		public string? PecaSprinter { get; set; }

		/// <summary>
		/// The same rule holds here: null passes, otherwise the value must be exactly 'N' or 'I'.
		/// </summary>
		[RegularExpression("[NI]", ErrorMessage = "N -> Nacional  I -> Importada")]
		public char? OrigemPeca { get; set; }
		public decimal? ImpostoImportacao { get; set; }
		public decimal? AliqMajoracaoCofins { get; set; }
		
		/// <summary>
		/// This must be one digit from 1 to 3 as text, so '12' or '4' fails while null passes.
		/// </summary>
		[RegularExpression("[123]", ErrorMessage = "1 > Industrialização por importação  2 > Industrialização por encomenda  3 > Industrialização por montagem")]
		public string? TipoIndustrializacao { get; set; }
		public decimal? IcmsFiasa { get; set; }
		public decimal? IcmsConcess { get; set; }
		public decimal? PisCofinsFiasa { get; set; }
		public decimal? PisCofinsConcess { get; set; }
		public string? SubstituidoVnrRalretor { get; set; }
		public string? DesItemEstoqueAnp { get; set; }
		public string? CodigoSpeeder { get; set; }
		public string? SubstituidoCitroenTordavik { get; set; }
		public int? CodigoExtarifario { get; set; }
		public int? Cest { get; set; }
		public string? UnidadeMedidaConversao { get; set; }

		[RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
		public char? PreSelInventario { get; set; }
		public string? CodMkt { get; set; }
		/// <summary>
		/// EnviadoDatalake is a free string here with no pattern, unlike the S/N-checked char of
		/// the same name in DemandaHist.
		/// </summary>
		public string? EnviadoDatalake { get; set; }
		public decimal? QtdeReposAutopartVw { get; set; }

		[RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
		public char? BaseDaTroca { get; set; }

		[RegularExpression("[SN]", ErrorMessage = "S --> Sim  N --> Não")]
		public char? CalculaPisCofinsStMonofase { get; set; }
		public int? CodSegmentoNcm { get; set; }
		public string? ItemRaizAgrupado { get; set; }

		/// <summary>
		/// Previous and current public prices sit beside their dates. PrecoGarantia and PrecoCusto
		/// are non-nullable and read 0 when unset.
		/// </summary>
		public DateTime? DtaPrecoAnter { get; set; }
		public decimal? PrecoPublicoAnter { get; set; }
		public decimal? PrecoPublicoAtual { get; set; }
		public decimal PrecoGarantia { get; set; }
		public decimal PrecoCusto { get; set; }
		public DateTime? Dta_Excecao { get; set; }
		public decimal? PrecoAlternativo { get; set; }
		public decimal? PrecoAVista { get; set; }
		public DateTime? DtaCadastro { get; set; }
		public decimal? PrecoBaseGarantia { get; set; }
		public decimal? PrecoGarantiaBalcao { get; set; }
		public DateTime? DtaCancelDistrib { get; set; }
		public decimal? PrecoEmergencialIxvivan { get; set; }
		public decimal? ValCaracteristicaAnp { get; set; }
		public decimal? PrecoMarkup { get; set; }
		public DateTime? DataPrecoMarkup { get; set; }
		public DateTime? DtaEnviadoDataLake { get; set; }
		public int? ItemPublico { get; set; }
	}

	#endregion
}
