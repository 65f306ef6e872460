/*
 * Holds the values of one entry: customer, charge type, department, user, dates, amount, history
 * and contract plan, plus optional Caixa, Banco, Transacao, Grupo and Origem references that carry
 * no checks.
 */
#region

using System;
using System.ComponentModel.DataAnnotations;

#endregion

namespace MelveLin.DTO.Models.Financeiro;

public class LancamentoSaldoModel
{
    /// <summary>
    /// Required can only reject the string members (null, empty or blank text); the int, DateTime
    /// and double members always hold a value, so 0 or DateTime.MinValue pass.
    /// </summary>
    [Required]
    public int Empresa { get; set; }

    [Required]
    public int Revenda { get; set; }

    [Required]
    public int Cliente { get; set; }

    [Required]
    public string TipoCobranca { get; set; }

    public int? Caixa { get; set; }

    public int? Banco { get; set; }

    public int? Transacao { get; set; }

    public int? Grupo { get; set; }


    public int? Origem { get; set; }

    [Required]
    public int Departamento { get; set; }

    [Required]
    public int Usuario { get; set; }

    [Required]
    public string PagarReceber { get; set; }

    [Required]
    public DateTime DataLancamento { get; set; }

    [Required]
    public DateTime DataVencimento { get; set; }

    [Required]
    public double ValorLancamento { get; set; }

    [Required]
    public string Historico { get; set; }

    [Required]
    public string PlanoContrato { get; set; }
}
