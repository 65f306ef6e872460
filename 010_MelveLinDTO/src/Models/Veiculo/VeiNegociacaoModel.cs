/*
 * Maps one negotiation row of a vehicle proposal, with each property bound by [Column] to its
 * upper-case column name. Empresa, Revenda, Proposta and Negociacao head the class as non-nullable
 * ints; ValVeiculo and DtaNegociacao are the only other non-nullable fields. Every other column is
 * nullable, so an unset value stays null rather than zero. NegociacaoFaa inherits this class to
 * add totals and detail lists, and VeiNegociacaoPropostaModel repeats a subset of these columns.
 * The only validation is the Alienacao pattern and the IdCredere length limit.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;
using System;

namespace MelveLin.DTO.Models.Veiculo;
public class VeiNegociacaoModel
{
	[Column("EMPRESA")]
	public int Empresa { get; set; }

	[Column("REVENDA")]
	public int Revenda { get; set; }

	[Column("PROPOSTA")]
	public int Proposta { get; set; }

	[Column("NEGOCIACAO")]
	public int Negociacao { get; set; }

	/// <summary>
	/// Financeira and the two approving users are nullable, so they stay null until approval data
	/// is recorded.
	/// </summary>
	[Column("FINANCEIRA")]
	public int? Financeira { get; set; }

	[Column("USU_FINANCIAMENTO")]
	public int? UsuFinanciamento { get; set; }

	[Column("USU_GERENCIAL")]
	public int? UsuGerencial { get; set; }

	[Column("VAL_VEICULO")]
	public decimal ValVeiculo { get; set; }

	/// <summary>
	/// Each approval flag pairs with a Dta field below: AprFinanciamento with DtaAprFinanciamento,
	/// AprGerencial with DtaAprGerencial and AprFinanceira with DtaAprFinanceira; only the first
	/// two also have a Usu field above.
	/// </summary>
	[Column("APR_FINANCIAMENTO")]
	public char? AprFinanciamento { get; set; }

	[Column("APR_GERENCIAL")]
	public char? AprGerencial { get; set; }

	[Column("APR_FINANCEIRA")]
	public char? AprFinanceira { get; set; }

	/// <summary>
	/// Status is char? here but plain char in VeiNegociacaoPropostaModel, so copying a null status
	/// across needs an explicit default; reading .Value on null throws.
	/// </summary>
	[Column("STATUS")]
	public char? Status { get; set; }

	/// <summary>
	/// Non-nullable DateTime, so an unset negotiation date is DateTime.MinValue, not null.
	/// </summary>
	[Column("DTA_NEGOCIACAO")]
	public DateTime DtaNegociacao { get; set; }

	[Column("VAL_FRETE")]
	public decimal? ValFrete { get; set; }

	[Column("VAL_SEGURO")]
	public decimal? ValSeguro { get; set; }

	[Column("QTD_PARCELAS")]
	public int? QtdParcelas { get; set; }

	[Column("VAL_FINANCIADO")]
	public decimal? ValFinanciado { get; set; }

	[Column("VAL_PARCELAS")]
	public decimal? ValParcelas { get; set; }

	[Column("DTA_APR_FINANCIAMENTO")]
	public DateTime? DtaAprFinanciamento { get; set; }


	[Column("DTA_APR_GERENCIAL")]
	public DateTime? DtaAprGerencial { get; set; }


	[Column("DTA_APR_FINANCEIRA")]
	public DateTime? DtaAprFinanceira { get; set; }


	[Column("ACEITE_CLIENTE")]
	public char? AceiteCliente { get; set; }


	[Column("VAL_DESCONTO")]
	public decimal? ValDesconto { get; set; }


	[Column("VAL_BONUS")]
	public decimal? ValBonus { get; set; }


	[Column("VAL_ENCARGOS_FINANCEIROS")]
	public decimal? ValEncargosFinanceiros { get; set; }


	/// <summary>
	/// RegularExpressionAttribute requires the whole string form of the char to match, so 'C' or
	/// 'R' passes while 'c' or 'X' fails with the code list; a null value skips the check.
	/// </summary>
	[RegularExpression("[CLFIEOR]", ErrorMessage = "L -> Leasing  C -> CDC  F -> FCO  I -> FINAME  E -> FINAME-LEASING  O -> LEASING OPERACIONAL  R -> CONSORCIO")]
	[Column("ALIENACAO")]
	public char? Alienacao { get; set; }


	[Column("VAL_IPI")]
	public decimal? ValIpi { get; set; }


	/// <summary>
	/// PerDesconto, TaxaFinanc, FatorParcela, TaxaRetorno and the Aliq fields are double while the
	/// money fields are decimal, so C# needs an explicit cast to combine them.
	/// </summary>
	[Column("PER_DESCONTO")]
	public double? PerDesconto { get; set; }


	[Column("VAL_CORTESIA")]
	public decimal? ValCortesia { get; set; }


	[Column("BASE_SUBST_TRIBUT")]
	public decimal? BaseSubstTribut { get; set; }


	[Column("VALOR_SUBST_TRIBUT")]
	public decimal? ValorSubstTribut { get; set; }


	[Column("CODFISCAL_OPERACAO_VEI")]
	public int? CodfiscalOperacaoVei { get; set; }


	[Column("CODIGO_TRIBUTACAO_VEI")]
	public int? CodigoTributacaoVei { get; set; }


	/// <summary>
	/// Financing return block, running through ValSeguroFin and on to TabelaRetorno, TaxaFinanc,
	/// FatorParcela and CodTabelaFin; VeiNegociacaoPropostaModel carries the same set.
	/// </summary>
	[Column("VAL_RETORNO_FINANC")]
	public decimal? ValRetornoFinanc { get; set; }


	[Column("VAL_OUTROS_RET_FIN")]
	public decimal? ValOutrosRetFin { get; set; }


	[Column("VAL_COMISSAO_FIN")]
	public decimal? ValComissaoFin { get; set; }


	[Column("VAL_RET_TAC_FIN")]
	public decimal? ValRetTacFin { get; set; }


	[Column("VAL_PLUS_FIN")]
	public decimal? ValPlusFin { get; set; }


	[Column("VAL_SEGURO_FIN")]
	public decimal? ValSeguroFin { get; set; }


	[Column("TABELA_RETORNO")]
	public string TabelaRetorno { get; set; }


	[Column("TAXA_FINANC")]
	public double? TaxaFinanc { get; set; }


	[Column("FATOR_PARCELA")]
	public double? FatorParcela { get; set; }


	[Column("VAL_OPERACAO_PROPRIA")]
	public decimal? ValOperacaoPropria { get; set; }


	[Column("VAL_BASE_IPI")]
	public decimal? ValBaseIpi { get; set; }


	[Column("CODIGO")]
	public int? Codigo { get; set; }


	[Column("COD_TABELA_FIN")]
	public string CodTabelaFin { get; set; }


	[Column("TAXA_RETORNO")]
	public double? TaxaRetorno { get; set; }


	/// <summary>
	/// SomaIcmsRetidoNota, SomaPisCofinsSubst, SomaIpiBaseIcms, FibIntegrado and
	/// IcmsdesoneradoDescontadonota are single-character flags stored as char?, like the approval
	/// columns.
	/// </summary>
	[Column("SOMA_ICMS_RETIDO_NOTA")]
	public char? SomaIcmsRetidoNota { get; set; }


	[Column("MOTIVO_ESCOLHA_BANCO")]
	public int? MotivoEscolhaBanco { get; set; }


	[Column("TIPO_VENDA_CONJUGADA")]
	public int? TipoVendaConjugada { get; set; }


	[Column("MOTIVO_ESCOLHA_OUTRO_BANCO")]
	public int? MotivoEscolhaOutroBanco { get; set; }


	/// <summary>
	/// First consortium group; the later GrupoConsorcioNegoc, CotaConsorcioNegoc and
	/// AdministradoraConsorcioNegoc are the only consortium fields repeated in
	/// VeiNegociacaoPropostaModel.
	/// </summary>
	[Column("ADMINISTRADORA_CONSORCIO")]
	public int? AdministradoraConsorcio { get; set; }


	[Column("QTD_PARCELA_CONSORCIO")]
	public int? QtdParcelaConsorcio { get; set; }


	[Column("MOTIVO_ESCOLHA_CONSORCIO")]
	public int? MotivoEscolhaConsorcio { get; set; }


	[Column("PLANO_CONSORCIO")]
	public int? PlanoConsorcio { get; set; }


	[Column("TAXA_ADM_CONSORCIO")]
	public int? TaxaAdmConsorcio { get; set; }


	[Column("TIPO_QUOTA_CONSORCIO")]
	public int? TipoQuotaConsorcio { get; set; }


	/// <summary>
	/// The property keeps the column's spelling; renaming the property leaves the mapping intact,
	/// but editing the Column string changes which column it binds to.
	/// </summary>
	[Column("EXPECTATICA_CONSORCIO")]
	public int? ExpectaticaConsorcio { get; set; }


	[Column("MOTIVO_DESISTENCIA_FINANC")]
	public int? MotivoDesistenciaFinanc { get; set; }


	[Column("SEGURADORA_SUGERIDA")]
	public int? SeguradoraSugerida { get; set; }


	[Column("MOTIVO_NAOCOMPROU_SHB")]
	public int? MotivoNaocomprouShb { get; set; }


	/// <summary>
	/// Tax values (ICMS, PIS/COFINS substitution, FCP, CSLL, IRRF) are all nullable decimals, so a
	/// negotiation without them stores null, not zero.
	/// </summary>
	[Column("VAL_BASE_ICMS")]
	public decimal? ValBaseIcms { get; set; }


	[Column("VAL_ICMS")]
	public decimal? ValIcms { get; set; }


	[Column("GERENTE")]
	public int? Gerente { get; set; }


	[Column("DTA_ENVIO_ANALISE")]
	public DateTime? DtaEnvioAnalise { get; set; }


	[Column("VAL_BASE_PIS_SUBTRIBUTA")]
	public decimal? ValBasePisSubtributa { get; set; }


	[Column("VAL_BASE_COFINS_SUBTRIBUTA")]
	public decimal? ValBaseCofinsSubtributa { get; set; }


	[Column("VAL_PIS_SUBST_TRIBUTARIA")]
	public decimal? ValPisSubstTributaria { get; set; }


	[Column("VAL_COFINS_SUBST_TRIBUTA")]
	public decimal? ValCofinsSubstTributa { get; set; }


	[Column("SOMA_PIS_COFINS_SUBST")]
	public char? SomaPisCofinsSubst { get; set; }


	[Column("CLIENTE_AVALISTA")]
	public int? ClienteAvalista { get; set; }


	[Column("ICMS_DESONERADO")]
	public decimal? IcmsDesonerado { get; set; }


	[Column("MOTIVO_DESONERACAO")]
	public int? MotivoDesoneracao { get; set; }


	[Column("FIB_INTEGRADO")]
	public char? FibIntegrado { get; set; }


	[Column("VAL_BASE_PCC")]
	public decimal? ValBasePcc { get; set; }


	[Column("VAL_CSLL")]
	public decimal? ValCsll { get; set; }


	[Column("VAL_DESCONTO_IRRF")]
	public decimal? ValDescontoIrrf { get; set; }


	[Column("SOMA_IPI_BASE_ICMS")]
	public char? SomaIpiBaseIcms { get; set; }


	[Column("VAL_BCFCP_ST")]
	public decimal? ValBcfcpSt { get; set; }


	[Column("ALIQ_FCP_ST")]
	public double? AliqFcpSt { get; set; }


	[Column("VAL_FCP_ST")]
	public decimal? ValFcpSt { get; set; }


	[Column("ID_BANCOVW")]
	public string IdBancovw { get; set; }


	[Column("COD_SPF_BANCOVW")]
	public int? CodSpfBancovw { get; set; }


	[Column("ICMSDESONERADO_DESCONTADONOTA")]
	public char? IcmsdesoneradoDescontadonota { get; set; }


	[Column("GRUPO_CONSORCIO_NEGOC")]
	public int? GrupoConsorcioNegoc { get; set; }


	[Column("COTA_CONSORCIO_NEGOC")]
	public int? CotaConsorcioNegoc { get; set; }


	[Column("ADMINISTRADORA_CONSORCIO_NEGOC")]
	public int? AdministradoraConsorcioNegoc { get; set; }


	[Column("VAL_BC_FCP")]
	public decimal? ValBcFcp { get; set; }


	[Column("ALIQ_FCP")]
	public double? AliqFcp { get; set; }


	[Column("VAL_FCP")]
	public decimal? ValFcp { get; set; }


	/// <summary>
	/// MaxLength(50) makes validation reject a 51-character IdCredere; a null value passes.
	/// </summary>
	[MaxLength(50)]
	[Column("ID_CREDERE")]
	public string IdCredere { get; set; }


	/// <summary>
	/// IdPropostaCredere is the only 64-bit id in the class.
	/// </summary>
	[Column("ID_PROPOSTA_CREDERE")]
	public long? IdPropostaCredere { get; set; }


	/// <summary>
	/// PctIrrf, BaseDescontoIrrf and DescCategoriaIrrf complete the IRRF group begun by
	/// ValDescontoIrrf above.
	/// </summary>
	[Column("PCT_IRRF")]
	public double? PctIrrf { get; set; }


	[Column("BASE_DESCONTO_IRRF")]
	public decimal? BaseDescontoIrrf { get; set; }


	[Column("DESC_CATEGORIA_IRRF")]
	public string DescCategoriaIrrf { get; set; }

}
