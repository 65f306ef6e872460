/*
 * Payment row for managerial approval, checked by DataAnnotations. The number must be 1 to 99999,
 * the description at most 30 characters and the identification at most 10.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo;

public class FormaPagAprGerencialModel
{
    [Range(1, 99999, ErrorMessage = "O valor deve estar entre 1 e 99999.")]
    public int NrPag { get; set; }

    [StringLength(30)]
    public string? Descricao { get; set; }

    public DateTime Vencimento { get; set; }

    public decimal Valor { get; set; }

    [StringLength(10)]
    public string? Identificacao { get; set; }
    /// <summary>
    /// Situacao must be exactly A, N or R; a null value passes the pattern check.
    /// </summary>
    [RegularExpression("[ANR]", ErrorMessage = "A -> Aprovado N -> Não avaliado  R -> Rejeitado")]
    public char? Situacao { get; set; }
}
