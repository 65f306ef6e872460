/*
 * Holds a TipoGarantia for one Empresa. StringLength with MinimumLength 1 bounds the code to 1–3
 * characters and the description to 1–40.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina;

public class OfiTipoGarantiaModel
{
    [Required]
    public int Empresa { get; set; }

    [Required]
    [StringLength(3, MinimumLength = 1)]
    public string TipoGarantia { get; set; } = null!;

    [Required]
    [StringLength(40, MinimumLength = 1)]
    public string DesTipoGarantia { get; set; } = null!;
}
