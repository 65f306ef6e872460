/*
 * Full payment row of a proposal negotiation, with every property mapped by Column to its database
 * column. Empresa, Revenda, Proposta, Negociacao and NumeroPagamento are Required and together
 * name one payment. PagamentoFinanceiraPropostaModel,
 * RetornaCondicaoPagamentoConsultaPropostaModel and VeiPagamentoFAAModel inherit this shape. Most
 * other columns are nullable, so an empty column can come through as null.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo;

public class VeiPagamentoModel
{
    /// <summary>
    /// Required on these int keys is met by 0 as well, so a key missing from a request binds as 0
    /// instead of failing validation.
    /// </summary>
    [Required]
    [Column("EMPRESA")]
    public int Empresa { get; set; }

    [Required]
    [Column("REVENDA")]
    public int Revenda { get; set; }

    [Required]
    [Column("PROPOSTA")]
    public int Proposta { get; set; }

    [Required]
    [Column("NEGOCIACAO")]
    public int Negociacao { get; set; }

    [Required]
    [Column("NUMERO_PAGAMENTO")]
    public int NumeroPagamento { get; set; }

    /// <summary>
    /// The approver code and approval time are nullable. AtualizaStatusAprovacaoModel carries the
    /// same two values for updates.
    /// </summary>
    [Column("USU_FINANCEIRO")]
    public int? UsuFinanceiro { get; set; }

    [Column("DTA_APR_FINANCEIRO")]
    public DateTime? DtaAprFinanceiro { get; set; }

    [Column("CONDICAO")]
    public int Condicao { get; set; }

    [Column("RECIBO")]
    public int? Recibo { get; set; }

    /// <summary>
    /// Identificacao and IdentificacaoFord have no length check here, unlike the 10-character
    /// MaxLength on Identificacao in TabelaFormaPagamentoPropostaModel.
    /// </summary>
    [Column("IDENTIFICACAO")]
    public string Identificacao { get; set; }

    [Column("VAL_PAGAMENTO")]
    public decimal ValPagamento { get; set; }

    /// <summary>
    /// Situacao is char? here, so null is allowed. FormaPagAprGerencialModel limits the same field
    /// to A, N or R.
    /// </summary>
    [Column("SITUACAO")]
    public char? Situacao { get; set; }

    [Column("DTA_VENCIMENTO")]
    public DateTime? DtaVencimento { get; set; }

    [Column("DES_PAGAMENTO")]
    public string DesPagamento { get; set; }

    /// <summary>
    /// Titulo is long while the other numeric codes are int, so title numbers beyond the int range
    /// still fit; UsadoCpTitulo follows the same rule.
    /// </summary>
    [Column("TITULO")]
    public long? Titulo { get; set; }

    [Column("DUPLICATA")]
    public string Duplicata { get; set; }

    [Column("CLIENTE")]
    public int? Cliente { get; set; }

    [Column("TIPO")]
    public string Tipo { get; set; }

    [Column("REVENDA_TITULO")]
    public int? RevendaTitulo { get; set; }

    [Column("IDENTIFICACAO_FORD")]
    public string IdentificacaoFord { get; set; }

    [Column("NRO_PAC")]
    public string? NroPac { get; set; }

    [Column("EMPRESA_AVALIACAO")]
    public int? EmpresaAvaliacao { get; set; }

    [Column("AVALIACAO")]
    public int? Avaliacao { get; set; }

    /// <summary>
    /// This UsadoCp group holds the same six parts as SeparaPropostasResult, but typed: int codes,
    /// a long title, and string duplicate and type.
    /// </summary>
    [Column("USADO_CP_EMPRESA")]
    public int? UsadoCpEmpresa { get; set; }

    [Column("USADO_CP_REVENDA")]
    public int? UsadoCpRevenda { get; set; }

    [Column("USADO_CP_TITULO")]
    public long? UsadoCpTitulo { get; set; }

    [Column("USADO_CP_DUPLICATA")]
    public string UsadoCpDuplicata { get; set; }

    [Column("USADO_CP_CLIENTE")]
    public int? UsadoCpCliente { get; set; }

    [Column("USADO_CP_TIPO")]
    public string UsadoCpTipo { get; set; }

    /// <summary>
    /// ValTaxaAdicional and ValCustoTaxaCartao are double while the other amounts are decimal.
    /// Combining them in arithmetic needs an explicit cast.
    /// </summary>
    [Column("VAL_TAXA_ADICIONAL")]
    public double? ValTaxaAdicional { get; set; }

    /// <summary>
    /// The PIS/COFINS ST and CSLL bases and values are optional decimals, null when the column is
    /// empty.
    /// </summary>
    [Column("VAL_BASE_PISCOFINS_ST")]
    public decimal? ValBasePiscofinsSt { get; set; }

    [Column("VAL_PIS_ST")]
    public decimal? ValPisSt { get; set; }

    [Column("VAL_COFINS_ST")]
    public decimal? ValCofinsSt { get; set; }

    [Column("VAL_BASE_CSLL")]
    public decimal? ValBaseCsll { get; set; }

    [Column("VAL_CSLL")]
    public decimal? ValCsll { get; set; }

    [Column("FI_INTEGRADO")]
    public char? FiIntegrado { get; set; }

    [Column("VAL_CUSTO_TAXA_CARTAO")]
    public double? ValCustoTaxaCartao { get; set; }

    [Column("MODALIDADE_SEQ")]
    public int? ModalidadeSeq { get; set; }

    [Column("DTA_VINCULO_AVALIACAO")]
    public DateTime? DtaVinculoAvaliacao { get; set; }
}
