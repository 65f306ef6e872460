/*
 * Carries the Empresa and ItemEstoque pair, both marked Required, as input.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas;

public class AlteraItemPublicoPecItemRelacao
{
    [Required]
    public int Empresa { get; set; }
    [Required]
    public int ItemEstoque { get; set; }
}
