/*
 * Three-part key of a per-Revenda stock item: Empresa, Revenda and ItemEstoque, all Required.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas;
public class PecItemRevendaBaseModel
{
    [Required]
    public int Empresa { get; set; }

    [Required]
    public int Revenda { get; set; }

    [Required]
    public int ItemEstoque { get; set; }
}
