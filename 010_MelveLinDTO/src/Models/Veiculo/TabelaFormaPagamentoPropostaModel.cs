/*
 * Payment-method table row for a proposal. It builds on ConsultaTitulosUsadoPropostaModel from
 * Financeiro.Compartilhado, maps each property to a database column through Column, and bounds
 * values with Range and MaxLength.
 */
using MelveLin.DTO.Models.Financeiro.Compartilhado;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Veiculo;

public class TabelaFormaPagamentoPropostaModel : ConsultaTitulosUsadoPropostaModel
{
    /// <summary>
    /// Each Range upper bound is the largest number with the digit count in its message; 9999999 is
    /// seven digits, so 10000000 fails.
    /// </summary>
    [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
    [Column("PROPOSTA")]
    public int Proposta { get; set; }

    [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
    [Column("NEGOCIACAO")]
    public int Negociacao { get; set; }

    [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
    [Column("NUMERO_PAGAMENTO")]
    public int NumeroPagamento { get; set; }

    [Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
    [Column("CONDICAO")]
    public int Condicao { get; set; }

    /// <summary>
    /// Recibo and DtaVencimento are nullable, so rows without a receipt or due date map to null
    /// here.
    /// </summary>
    [Column("RECIBO")]
    public int? Recibo { get; set; }

    [MaxLength(10)]
    [Column("IDENTIFICACAO")]
    public string? Identificacao { get; set; }

    [Column("VAL_PAGAMENTO")]
    public decimal ValPagamento { get; set; }

    /// <summary>
    /// Situacao and TipoPagto are non-nullable chars here, so an unset value is '\0' rather than
    /// the null allowed by VeiPagamentoModel.
    /// </summary>
    [Column("SITUACAO")]
    public char Situacao { get; set; }

    [Column("DTA_VENCIMENTO")]
    public DateTime? DtaVencimento { get; set; }

    [MaxLength(40)]
    [Column("DES_PAGAMENTO")]
    public string? DesPagamento { get; set; }

    [MaxLength(30)]
    [Column("DES_CONDICAO")]
    public string? DesCondicao { get; set; }

    [Column("TIPO_PAGTO")]
    public char TipoPagto { get; set; }
}
