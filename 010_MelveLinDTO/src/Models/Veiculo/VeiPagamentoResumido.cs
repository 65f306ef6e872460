/*
 * Reduced payment row with no payment number and no approval fields. It has five Required int
 * keys, ending with Condicao, plus identification, amount, due date, description and NroPac. As in
 * the other models, Required accepts 0 for these ints.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo;

public class VeiPagamentoResumido
{
    [Required]
    public int Empresa { get; set; }
    [Required]
    public int Revenda { get; set; }
    [Required]
    public int Proposta { get; set; }
    [Required]
    public int Negociacao { get; set; }
    [Required]
    public int Condicao { get; set; }
    public string Identificacao { get; set; }
    public decimal ValPagamento { get; set; }
    public DateTime? DtaVencimento { get; set; }
    public string DesPagamento { get; set; }
    public string NroPac { get; set; }
}
