/*
 * Validates one entry. Documento is limited to ten digits, and DesDespesa, Sinal, Tipo, the date
 * and the decimal value are all marked Required.
 */
using System.ComponentModel.DataAnnotations;

namespace Beltaro.Automotivo.Relatorios.DTO.Requests;

public class OutrasDepesasModel
{
    /// <summary>
    /// No Range(long, long) overload exists, so this uses the double overload: 9999999999 passes
    /// and 10000000000 fails.
    /// </summary>
    [Required]
    [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
    public long Documento { get; set; }

    [Required]
    [MaxLength(40)]
    public string DesDespesa { get; set; }

    [Required]
    public char Sinal { get; set; }

    [Required]
    [MaxLength(2)]
    public string Tipo { get; set; }

    [Required]
    public DateTime DtaDespesaVeiculo { get; set; }

    [Required]
    public decimal ValDespesaVeiculo { get; set; }
}
