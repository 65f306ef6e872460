/*
 * Defines validated input shapes for copying a proposal and its related rows, most of them
 * inheriting the Empresa, Revenda, Proposta and Veiculo fields of DuplicarPropostaModel.
 * DataAnnotations attributes carry the rules: Range and MaxLength bound values, while Required
 * rejects null or blank strings but cannot fail on non-nullable value types such as int, char or
 * DateTime. The Vei* subclasses tag each of their own properties with a Column name, so a mapper
 * that reads ColumnAttribute can bind it to a table column. EmitirContratoModel stands apart, with
 * no base class and no validation attributes.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.VeiculoCompartilhado;



/// <summary>
/// Base key shared by the duplication models. Its properties carry no Column attribute, so the
/// derived models name columns only for their own properties.
/// </summary>
public class DuplicarPropostaModel
{
    /// <summary>
    /// Required adds nothing for an int, so Range is what rejects a missing value. An unset Empresa
    /// stays 0, which lies below 1, and 1000000 fails as above 999999.
    /// </summary>
    [Required]
    [Range(1, 999999, ErrorMessage = "O valor deve estar entre 1 e 999999.")]
    public int Empresa { get; set; }
    /// <summary>
    /// Same pattern with a tighter bound: Revenda 99 passes, while 0 and 100 fail.
    /// </summary>
    [Required]
    [Range(1, 99, ErrorMessage = "O valor deve estar entre 1 e 99.")]
    public int Revenda { get; set; }
    /// <summary>
    /// There is no Range here, so Required on this int never fails and Proposta 0 passes
    /// validation.
    /// </summary>
    [Required]
    public int Proposta { get; set; }
    /// <summary>
    /// MaxLength skips null, so Veiculo may be omitted; a 21-character value fails.
    /// </summary>
    [MaxLength(20)]
    public string? Veiculo { get; set; }
}

/// <summary>
/// Adds contact and processing fields to the proposal key; unlike the Vei* models, it has no Column
/// attributes.
/// </summary>
public class DuplicarClickModel : DuplicarPropostaModel
{
    [Required]
    public int Departamento { get; set; }
    [Required]
    public long TipoContato { get; set; }
    [Required]
    public long SubTipo { get; set; }
    [Required]
    public int Usuario { get; set; }
    [Required]
    public int Cliente { get; set; }
    /// <summary>
    /// Of this class's Required properties, only the string Situacao can fail that check, on null,
    /// empty or whitespace.
    /// </summary>
    [Required]
    public string Situacao { get; set; }
    [Required]
    public int FormaContato { get; set; }
    [Required]
    public int OrigemTrafego { get; set; }
    /// <summary>
    /// FormaContatoLoginAutomatico and ParCondPgtoAcessorios carry no attributes and stay 0 when
    /// not set.
    /// </summary>
    public int FormaContatoLoginAutomatico { get; set; }
    [Required]
    public long Contato { get; set; }
    /// <summary>
    /// A DateTime cannot be null, so an unset DataProcessamento stays DateTime.MinValue and still
    /// passes Required.
    /// </summary>
    [Required]
    public DateTime DataProcessamento { get; set; }
    public int ParCondPgtoAcessorios { get; set; }
}
/// <summary>
/// Negotiation row to copy. The Required value types are non-nullable, while the optional columns
/// are nullable, so an absent optional value stays null rather than 0.
/// </summary>
public class VeiNegociacaoDuplicarModel : DuplicarPropostaModel
{
    [Required]
    [Column("NEGOCIACAO")]
    public int Negociacao { get; set; }

    [Column("FINANCEIRA")]
    public int? Financeira { get; set; }

    [Column("USU_FINANCIAMENTO")]
    public int? UsuFinanciamento { get; set; }

    [Column("USU_GERENCIAL")]
    public int? UsuGerencial { get; set; }

    [Required]
    [Column("VAL_VEICULO")]
    public decimal ValVeiculo { get; set; }

    /// <summary>
    /// A char defaults to '\0', which Required accepts, so this and the other Required char flags
    /// are not checked for presence.
    /// </summary>
    [Required]
    [Column("APR_FINANCIAMENTO")]
    public char AprFinanciamento { get; set; }

    [Required]
    [Column("APR_GERENCIAL")]
    public char AprGerencial { get; set; }

    [Required]
    [Column("APR_FINANCEIRA")]
    public char AprFinanceira { get; set; }

    [Required]
    [Column("STATUS")]
    public char Status { get; set; }

    [Required]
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

    [Column("ALIENACAO")]
    public char? Alienacao { get; set; }

    [Column("VAL_IPI")]
    public decimal? ValIpi { get; set; }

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

}
/// <summary>
/// Vehicle row of the proposal. Cor and Modelo start null and must be set to non-blank text within
/// their MaxLength to pass.
/// </summary>
public class VeiPropostaVeiculoDuplicarModel : DuplicarPropostaModel
{
    [Required]
    [Column("COR")]
    [MaxLength(10)]
    public string Cor { get; set; } = null;

    [Required]
    [Column("MODELO")]
    [MaxLength(20)]
    public string Modelo { get; set; } = null;

    [Required]
    [Column("CATEGORIA_VEICULO")]
    public int CategoriaVeiculo { get; set; }

    [Required]
    [Column("ANO_FABRICA")]
    public int AnoFabrica { get; set; }

    [Required]
    [Column("ANO_MODELO")]
    public int AnoModelo { get; set; }

    [Required]
    [Column("NOVO_USADO")]
    public char NovoUsado { get; set; }

    [Required]
    [Column("COMBUSTIVEL")]
    public char Combustivel { get; set; }

    /// <summary>
    /// Catalogo is optional: null skips MaxLength(10), and no Required applies.
    /// </summary>
    [Column("CATALOGO")]
    [MaxLength(10)]
    public string? Catalogo { get; set; } = null;

}
/// <summary>
/// Links one Opcional code to a Modelo; Modelo follows the same null-start, non-blank rule as in
/// the vehicle model.
/// </summary>
public class VeiPropostaOpcVeicBaseDuplicarModel : DuplicarPropostaModel
{
    [Required]
    [Column("MODELO")]
    [MaxLength(20)]
    public string Modelo { get; set; } = null;

    [Required]
    [Column("OPCIONAL")]
    public int Opcional { get; set; }
}
/// <summary>
/// Adds only the Avaliacao number to the proposal key.
/// </summary>
public class VeiAvaliacaoPropostaBaseDuplicarModel : DuplicarPropostaModel
{
    [Required]
    [Column("AVALIACAO")]
    public int Avaliacao { get; set; }
}
/// <summary>
/// Accessory row tied to a Negociacao; Acessorio must be non-blank text of at most 22 characters.
/// </summary>
public class VeiAcessorioNegociacaoBaseDuplicarModel : DuplicarPropostaModel
{
    [Required]
    [Column("NEGOCIACAO")]
    public int Negociacao { get; set; }

    [Required]
    [Column("ACESSORIO")]
    [MaxLength(22)]
    public string Acessorio { get; set; } = null;

    [Required]
    [Column("VAL_ACESSORIO")]
    public decimal ValAcessorio { get; set; }

    [Required]
    [Column("SOMAR")]
    public char Somar { get; set; }

    [Column("FIB_INTEGRADO")]
    public char? FibIntegrado { get; set; }

    [Column("PER_DESCONTO")]
    public decimal? PerDesconto { get; set; }
}
/// <summary>
/// Payment row keyed by Negociacao and NumeroPagamento. Identificacao is the only Required string,
/// and the other strings are optional with small MaxLength limits.
/// </summary>
public class VeiPagamentoDuplicarModel : DuplicarPropostaModel
{
    [Required]
    [Column("NEGOCIACAO")]
    public int Negociacao { get; set; }

    [Required]
    [Column("NUMERO_PAGAMENTO")]
    public int NumeroPagamento { get; set; }

    [Column("USU_FINANCEIRO")]
    public int? UsuFinanceiro { get; set; }

    [Column("DTA_APR_FINANCEIRO")]
    public DateTime? DtaAprFinanceiro { get; set; }

    [Required]
    [Column("CONDICAO")]
    public int Condicao { get; set; }

    [Column("RECIBO")]
    public int? Recibo { get; set; }

    [Required]
    [Column("IDENTIFICACAO")]
    [MaxLength(10)]
    public string Identificacao { get; set; } = null;

    [Required]
    [Column("VAL_PAGAMENTO")]
    public decimal ValPagamento { get; set; }

    [Required]
    [Column("SITUACAO")]
    public char Situacao { get; set; }

    [Column("DTA_VENCIMENTO")]
    public DateTime? DtaVencimento { get; set; }

    [Column("DES_PAGAMENTO")]
    [MaxLength(40)]
    public string? DesPagamento { get; set; } = null;

    [Column("TITULO")]
    public long? Titulo { get; set; }

    [Column("DUPLICATA")]
    [MaxLength(2)]
    public string? Duplicata { get; set; } = null;

    [Column("CLIENTE")]
    public int? Cliente { get; set; }

    [Column("TIPO")]
    [MaxLength(2)]
    public string? Tipo { get; set; } = null;

    [Column("REVENDA_TITULO")]
    public int? RevendaTitulo { get; set; }

    [Column("EMPRESA_AVALIACAO")]
    public int? EmpresaAvaliacao { get; set; }

    [Column("AVALIACAO")]
    public int? Avaliacao { get; set; }

}
/// <summary>
/// Row keyed by Negociacao and Sequencia. Apart from these two keys and the TipoRetorno and
/// Situacao chars, every column is nullable.
/// </summary>
public class VeiRetornoDuplicarModel : DuplicarPropostaModel
{
    [Required]
    [Column("NEGOCIACAO")]
    public int Negociacao { get; set; }

    [Required]
    [Column("SEQUENCIA")]
    public int Sequencia { get; set; }

    [Required]
    [Column("TIPO_RETORNO")]
    public char TipoRetorno { get; set; }

    [Column("CLIENTE")]
    public int? Cliente { get; set; }

    [Column("VAL_REFERENCIA")]
    public decimal? ValReferencia { get; set; }

    [Column("VAL_ADIANTAMENTO")]
    public decimal? ValAdiantamento { get; set; }

    [Column("VAL_RETORNO")]
    public decimal? ValRetorno { get; set; }

    [Column("VAL_COMISSAO")]
    public decimal? ValComissao { get; set; }

    [Column("DTA_VENCIMENTO")]
    public DateTime? DtaVencimento { get; set; }

    [Column("DTA_RECEBIMENTO")]
    public DateTime? DtaRecebimento { get; set; }

    [Column("VAL_RECEBIDO")]
    public decimal? ValRecebido { get; set; }

    [Column("NUMERO_NOTA_FISCAL")]
    public long? NumeroNotaFiscal { get; set; }

    [Column("SERIE_NOTA_FISCAL")]
    [MaxLength(5)]
    public string? SerieNotaFiscal { get; set; } = null;

    [Column("TIPO_TRANSACAO")]
    [MaxLength(3)]
    public string? TipoTransacao { get; set; } = null;

    [Column("CONTADOR")]
    public int? Contador { get; set; }

    [Column("PER_IRRF")]
    public double? PerIrrf { get; set; }

    [Column("VAL_IRRF")]
    public decimal? ValIrrf { get; set; }

    [Column("PER_RETORNO")]
    public double? PerRetorno { get; set; }

    [Column("PER_COMISSAO")]
    public double? PerComissao { get; set; }

    [Column("CONTROLE")]
    [MaxLength(15)]
    public string? Controle { get; set; } = null;

    [Column("VAL_TAC")]
    public decimal? ValTac { get; set; }

    [Column("VAL_TAC_REC")]
    public decimal? ValTacRec { get; set; }

    [Column("DTA_TAC_REC")]
    public DateTime? DtaTacRec { get; set; }

    [Column("NUMERO_NOTA_FISCAL_TAC")]
    public long? NumeroNotaFiscalTac { get; set; }

    [Column("SERIE_NOTA_FISCAL_TAC")]
    [MaxLength(5)]
    public string? SerieNotaFiscalTac { get; set; } = null;

    [Column("TIPO_TRANSACAO_TAC")]
    [MaxLength(3)]
    public string? TipoTransacaoTac { get; set; } = null;

    [Column("CONTADOR_TAC")]
    public int? ContadorTac { get; set; }

    [Column("OBSERVACAO")]
    [MaxLength(200)]
    public string? Observacao { get; set; } = null;

    [Required]
    [Column("SITUACAO")]
    public char Situacao { get; set; }

    [Column("MOTIVO")]
    public int? Motivo { get; set; }

    [Column("DTA_LANCAMENTO")]
    public DateTime? DtaLancamento { get; set; }

}
/// <summary>
/// Entry keyed by Negociacao, Sequencia and Conta with a TipoLcto char; only Valor is nullable.
/// </summary>
public class VeiRetornoContaDuplicarModel : DuplicarPropostaModel
{
    [Required]
    [Column("NEGOCIACAO")]
    public int Negociacao { get; set; }

    [Required]
    [Column("SEQUENCIA")]
    public int Sequencia { get; set; }

    [Required]
    [Column("CONTA")]
    public int Conta { get; set; }

    [Required]
    [Column("TIPO_LCTO")]
    public char TipoLcto { get; set; }

    [Column("VALOR")]
    public decimal? Valor { get; set; }
}
/// <summary>
/// Standalone model with no base class or attributes, so DataAnnotations validates nothing here.
/// ValorTotal and Observacao are its only nullable fields.
/// </summary>
public class EmitirContratoModel
{
    public int Empresa { get; set; }
    public int Revenda { get; set; }
    public int Proposta { get; set; }
    public int Documento { get; set; }
    public int Cliente { get; set; }
    public int Negociacao { get; set; }
    public int Vendedor { get; set; }
    public double? ValorTotal { get; set; }
    public string? Observacao { get; set; }
    public string Veiculo { get; set; }
    public char Combustivel { get; set; }
}
