/*
 * Holds one vehicle record as settable properties with no behaviour of its own: identification and
 * descriptive fields, tax bases, amounts and rates, five financing term pairs, a block of Eq*
 * strings, and the Empresa and Revenda codes. All rules are data annotations, so they only take
 * effect when a caller runs DataAnnotations validation, for example Validator.TryValidateObject
 * with validateAllProperties set, or framework model validation. Assigning a property checks
 * nothing. Nullable value types mark fields that may be absent, while non-nullable ones always
 * hold at least their default.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace MelveLin.DTO.Models.Veiculo;

/// <summary>
/// No property is initialized, so every string starts null and every value-type property starts at
/// its default until a binder or caller sets it.
/// </summary>
public class ConsultaVeiculoRecebimentoVeiculosModel
{
	/// <summary>
	/// These nullable tax amounts carry no annotations, so null, zero and negative values all pass
	/// validation.
	/// </summary>
	public decimal? PctCofins { get; set; }
	public decimal? ValIcmsretido { get; set; }
	public decimal? ValBaseIcmsRetido { get; set; }
	public decimal? ValIcmsDiferido { get; set; }

	/// <summary>
	/// [Required] rejects null and, with its default settings, empty or whitespace-only strings.
	/// [MaxLength(20)] then fails any longer value, so a 21-character Veiculo is rejected and a
	/// 20-character one passes.
	/// </summary>
	[Required]
	[MaxLength(20)]
	public string Veiculo { get; set; }

	[Required]
	[MaxLength(17)]
	public string Chassi { get; set; }

	[Required]
	[MaxLength(20)]
	public string Modelo { get; set; }

	/// <summary>
	/// A DateTime can never be null, so [Required] is always satisfied here. If the input omits the
	/// date, the property keeps DateTime.MinValue and still validates.
	/// </summary>
	[Required]
	public DateTime DtaInicioCorrecao { get; set; }
	/// <summary>
	/// Null means not supplied, and no attribute here forbids it.
	/// </summary>
	public DateTime? DtaFimCorrecao { get; set; }
	public DateTime? DtaCompraFabrica { get; set; }
	public int? Pedido { get; set; }

	[Required]
	[MaxLength(10)]
	public string Cor { get; set; }

	[Required]
	[MaxLength(10)]
	public string Formula { get; set; }

	/// <summary>
	/// A char has no null, so [Required] always passes on this and the other char properties; an
	/// unset value reads as '\0'. No attribute restricts which characters are allowed.
	/// </summary>
	[Required]
	public char TipoComercializacao { get; set; }
	public int? Quilometragem { get; set; }
	[Required]
	public char NovoUsado { get; set; }

	[Required]
	public char TipoVeiculo { get; set; }

	/// <summary>
	/// No range is declared, so zero and negative purchase amounts validate, and the same holds for
	/// ValTotal.
	/// </summary>
	[Required]
	public decimal ValCompra { get; set; }

	/// <summary>
	/// Range(0, 99999) is inclusive: 99999 passes, while 100000 or -1 fails with the given message.
	/// On an int, [Required] adds nothing, so an omitted value arrives as 0 and is inside the
	/// range.
	/// </summary>
	[Required]
	[Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
	public int TributaVeiculo { get; set; }

	[Required]
	[Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
	public int TributaFrete { get; set; }
	public char? TipoPintura { get; set; }

	[Required]
	[Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
	public int TributaSeguro { get; set; }

	[Required]
	[Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
	public int TributaOpcionais { get; set; }

	[Required]
	[MaxLength(900)]
	public string DesVeiculo { get; set; }

	/// <summary>
	/// Strings without [Required] accept null, and MaxLength only limits a value that is present. A
	/// 10-character DescricaoPadrao passes and an 11-character one fails.
	/// </summary>
	[MaxLength(10)]
	public string DescricaoPadrao { get; set; }
	public int? VendedorVeiculo { get; set; }

	[MaxLength(7)]
	public string Placa { get; set; }

	[MaxLength(11)]
	public string Renavam { get; set; }
	[MaxLength(40)]
	public string Observacao { get; set; }

	[MaxLength(3)]
	public string Motorizacao { get; set; }

	[MaxLength(35)]
	public string Identificacao { get; set; }
	public int? Portas { get; set; }

	[MaxLength(10)]
	public string Pacote { get; set; }

	[MaxLength(20)]
	public string CodigoSemiClaro { get; set; }

	/// <summary>
	/// Bounded to 0–9999 inclusive, so 2024 passes, 10000 fails, and 0 is also accepted.
	/// </summary>
	[Required]
	[Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
	public int AnoFabricacao { get; set; }

	[Required]
	[Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
	public int AnoModelo { get; set; }
	public DateTime? DtaGarantiaUsado { get; set; }

	[MaxLength(4)]
	public string Acabamento { get; set; }

	[MaxLength(21)]
	public string Motor { get; set; }

	[MaxLength(20)]
	public string Cabina { get; set; }

	[MaxLength(20)]
	public string Cambio { get; set; }
	public int? CepPlaca { get; set; }

	[MaxLength(20)]
	public string Versao { get; set; }

	[MaxLength(30)]
	public string Diferencial { get; set; }

	[MaxLength(20)]
	public string CodChave { get; set; }

	/// <summary>
	/// Allowed range is 0 to 999.
	/// </summary>
	[Required]
	[Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
	public int CategoriaVeiculo { get; set; }

	[MaxLength(10)]
	public string Cilindrada { get; set; }

	[Required]
	public char Combustivel { get; set; }
	/// <summary>
	/// Rates are double while money amounts are decimal, and C# has no implicit conversion between
	/// them. Combining an AliquotaIcms with a decimal base needs an explicit cast.
	/// </summary>
	public double? AliquotaIcms { get; set; }

	/// <summary>
	/// Allowed range is 0 to 9999, with 0 accepted when the value is omitted.
	/// </summary>
	[Required]
	[Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
	public int CodfiscalOperacao { get; set; }

	[Required]
	public decimal ValTotal { get; set; }
	public int? OrigemCaptacao { get; set; }
	public char? Status { get; set; }

	[MaxLength(50)]
	public string Localizacao { get; set; }
	public DateTime? DtaGarantiaFabrica { get; set; }

	[MaxLength(18)]
	public string GuiaImportacao { get; set; }
	public DateTime? DtaGuiaImportacao { get; set; }

	[MaxLength(15)]
	public string DocImportacao { get; set; }
	public DateTime? DtaImportacao { get; set; }
	/// <summary>
	/// The financing terms form five numbered FpJuros/FpDias pairs, declared interleaved with other
	/// fields. Each member is nullable and unannotated, so any subset may be filled.
	/// </summary>
	public double? FpJuros1 { get; set; }
	public int? FpDias1 { get; set; }
	public double? FpJuros2 { get; set; }

	[MaxLength(20)]
	public string LocalizacaoVeiculo { get; set; }
	public int? FpDias2 { get; set; }
	public double? FpJuros3 { get; set; }
	public int? FpDias3 { get; set; }
	public double? FpJuros4 { get; set; 
	}

	[MaxLength(20)]
	public string PaisOrigem { get; set; }
	public int? FpDias4 { get; set; }
	public double? FpJuros5 { get; set; }
	public int? FpDias5 { get; set; }

	[MaxLength(20)]
	public string RodadoTraseiro { get; set; }

	[MaxLength(17)]
	public string ChassiPaisOrigem { get; set; }
	public double? AliqMajoracaoCofins { get; set; }

	[MaxLength(240)]
	public string RodadoDianteiro { get; set; }

	[MaxLength(20)]
	public string SerieEixoDianteiro { get; set; }

	[MaxLength(20)]
	public string SerieEixoTraseiro { get; set; }

	[MaxLength(20)]
	public string SerieEixoTransmissao { get; set; }

	[MaxLength(20)]
	public string TipoTracao { get; set; }
	public char? Edicao { get; set; }
	public decimal? ValBasePis { get; set; }

	[MaxLength(60)]
	public string MunicipioDesembaraco { get; set; }

	[MaxLength(2)]
	public string UfDesembaraco { get; set; }
	public int? CodExportador { get; set; }
	public int? NfeSeqAdicao { get; set; }
	public int? NfeNumeroAdicao { get; set; }
	public int? CodtributacaoVeiculo { get; set; }
	public int? EspecieRenavam { get; set; }
	public int? TipoRenavam { get; set; }
	public int? ModeloRenavam { get; set; }

	/// <summary>
	/// Like the other required strings, this rejects null and blank values, and it allows up to 100
	/// characters.
	/// </summary>
	[Required]
	[MaxLength(100)]
	public string DesModelo { get; set; }

	[MaxLength(40)]
	public string DesCor { get; set; }
	public decimal? ValBasePisSubtributaria { get; set; }
	public decimal? ValPisSubtributaria { get; set; }
	public long? PosicaoFiscal { get; set; }
	public decimal? ValBaseCofinsSubtributaria { get; set; }
	public decimal? ValCofinsSubtributaria { get; set; }

	[MaxLength(8)]
	public string PotenciaMotor { get; set; }
	public decimal? ValOpcionais { get; set; }
	public decimal? ImpostoImportacao { get; set; }
	public decimal? ValorIcmsAuxOutros { get; set; }
	public decimal? BaseIcmsAuxOutros { get; set; }
	public double? AliqIcmsAuxOutros { get; set; }
	public decimal? ValBaseMajoracaoCofins { get; set; }
	public decimal? ValMajoracaoCofins { get; set; }
	public decimal? IcmsDesonerado { get; set; }

	/// <summary>
	/// Every Eq* string follows the same rule: optional, and at most 30 characters each.
	/// </summary>
	[MaxLength(30)]
	public string EqControlador { get; set; }

	[MaxLength(30)]
	public string EqTransferencia { get; set; }

	[MaxLength(30)]
	public string EqTurbo { get; set; }

	[MaxLength(30)]
	public string EqPotenciaRpm { get; set; }

	[MaxLength(30)]
	public string EqBombaInjetora { get; set; }

	[MaxLength(30)]
	public string EqSoCpl { get; set; }

	[MaxLength(30)]
	public string EqSerieGerador { get; set; }

	[MaxLength(30)]
	public string EqPotenciaTensao { get; set; }

	[MaxLength(30)]
	public string EqRegimeOperacao { get; set; }

	[MaxLength(30)]
	public string EqGarantia { get; set; }

	[MaxLength(30)]
	public string EqFiltroAr { get; set; }

	[MaxLength(30)]
	public string EqFiltroLubrificante { get; set; }

	[MaxLength(30)]
	public string EqFiltroCombustivel { get; set; }

	[MaxLength(30)]
	public string EqFiltroDagua { get; set; }

	[MaxLength(30)]
	public string EqEntregaStartup { get; set; }

	[MaxLength(30)]
	public string EqSerieModelo { get; set; }

	[MaxLength(30)]
	public string EqMotor { get; set; }

	[MaxLength(30)]
	public string EqStartup { get; set; }
	public decimal? ValBcFcp { get; set; }
	public double? AliqIcmsCombPobre { get; set; }
	public decimal? ValIcmsCombPobreza { get; set; }
	public decimal? ValBcfcpSt { get; set; }
	public double? AliqFcpSt { get; set; }
	public decimal? ValFcpSt { get; set; }
	public decimal? ValBcicmsUfDest { get; set; }
	public double? AliqIcmsUfDestino { get; set; }
	public decimal? ValIcmsPartilUfDest { get; set; }
	public double? AliqIcmsUfEnvolvi { get; set; }
	public decimal? ValIcmsPartilUfRem { get; set; }
	public DateTime? DtaProducao { get; set; }
	public char? ComAvalias { get; set; }

	[MaxLength(400)]
	public string DesAvalias { get; set; }

	[MaxLength(15)]
	public string CodEanGtin { get; set; }

	[MaxLength(15)]
	public string CodEanTribGtin { get; set; }

	[MaxLength(36)]
	public string CodigoFci { get; set; }
	public decimal? PrecoEcommerce { get; set; }
	public char? DisponivelEcommerce { get; set; }
	public double? PctPis { get; set; }
	public decimal? BaseIcmsFsee { get; set; }
	public decimal? ValIcmsFreteSeguro { get; set; }
	public decimal? ValIsentoFsee { get; set; }
	public decimal? ValOutrosFsee { get; set; }
	public decimal? ValEncargosFinanceiros { get; set; }
	public decimal? BaseIcmsRetUltCompra { get; set; }
	public decimal? ValIcmsRetUltCompra { get; set; }
	public double? AliqIcmsRetUltCompra { get; set; }
	public decimal? BaseIcmsUltCompra { get; set; }
	public decimal? ValIcmsUltCompra { get; set; }
	public double? AliqIcmsUltCompra { get; set; }

	/// <summary>
	/// Empresa allows 0 to 999999 and Revenda 0 to 99. As ints they default to 0, which both ranges
	/// accept.
	/// </summary>
	[Required]
	[Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
	public int Empresa { get; set; }

	[Required]
	[Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
	public int Revenda { get; set; }

	[MaxLength(10)]
	public string CorInterna { get; set; }
	/// <summary>
	/// Reservado has no annotations. As a non-nullable char it holds '\0' when not supplied.
	/// </summary>
	public char Reservado { get; set; }
}
