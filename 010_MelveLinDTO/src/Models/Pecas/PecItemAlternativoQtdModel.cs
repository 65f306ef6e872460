/*
 * Reports the quantity available as an alternative for an item referenced by another item, giving
 * both the internal and public item codes.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas;

public class PecItemAlternativoQtdModel
{
    [Required]
    public int Empresa { get; set; }

    [Required]
    public int ItemEstoque { get; set; }

    [Required]
    public string ItemEstoquePub { get; set; }

    [Required]
    public int ItemEstoqueReferenciado { get; set; }

    public double DisponivelAlternativo { get; set; }
}
