/*
 * Narrower read of the same negotiation columns as VeiNegociacaoModel: the same four leading ints,
 * vehicle value, status, date, freight, insurance, installments, the financing-return fields and
 * the three consortium Negoc columns. It has no tax columns and no validation attributes. Status
 * and the three Apr flags are plain char here, so they cannot be null and default to '\0' when
 * unset.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo;

public class VeiNegociacaoPropostaModel
{
	[Column("EMPRESA")]
	public int Empresa { get; set; }

	[Column("REVENDA")]
	public int Revenda { get; set; }

	[Column("PROPOSTA")]
	public int Proposta { get; set; }

	[Column("NEGOCIACAO")]
	public int Negociacao { get; set; }

	[Column("FINANCEIRA")]
	public int? Financeira { get; set; }

	[Column("ALIENACAO")]
	public char? Alienacao { get; set; }

	[Column("VAL_VEICULO")]
	public decimal ValVeiculo { get; set; }

	[Column("STATUS")]
	public char Status { get; set; }

	[Column("DTA_NEGOCIACAO")]
	public DateTime DtaNegociacao { get; set; }

	[Column("VAL_FRETE")]
	public decimal? ValFrete { get; set; }

	[Column("VAL_SEGURO")]
	public decimal? ValSeguro { get; set; }

	[Column("VAL_BONUS")]
	public decimal? ValBonus { get; set; }

	[Column("QTD_PARCELAS")]
	public int? QtdParcelas { get; set; }

	[Column("VAL_FINANCIADO")]
	public decimal? ValFinanciado { get; set; }

	[Column("VAL_PARCELAS")]
	public decimal? ValParcelas { get; set; }

	[Column("VAL_DESCONTO")]
	public decimal? ValDesconto { get; set; }

	/// <summary>
	/// The approval flags come without their Dta and Usu columns, so approval dates and users must
	/// be read through VeiNegociacaoModel.
	/// </summary>
	[Column("APR_FINANCIAMENTO")]
	public char AprFinanciamento { get; set; }

	[Column("APR_GERENCIAL")]
	public char AprGerencial { get; set; }

	[Column("APR_FINANCEIRA")]
	public char AprFinanceira { get; set; }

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

	[Column("COD_TABELA_FIN")]
	public string CodTabelaFin { get; set; }

	/// <summary>
	/// Codigo follows CodTabelaFin here, the reverse of their order in VeiNegociacaoModel; each
	/// keeps the same Column name.
	/// </summary>
	[Column("CODIGO")]
	public int? Codigo { get; set; }

	[Column("TAXA_RETORNO")]
	public double? TaxaRetorno { get; set; }

	[Column("GRUPO_CONSORCIO_NEGOC")]
	public int? GrupoConsorcioNegoc { get; set; }

	[Column("COTA_CONSORCIO_NEGOC")]
	public int? CotaConsorcioNegoc { get; set; }

	[Column("ADMINISTRADORA_CONSORCIO_NEGOC")]
	public int? AdministradoraConsorcioNegoc { get; set; }
}
