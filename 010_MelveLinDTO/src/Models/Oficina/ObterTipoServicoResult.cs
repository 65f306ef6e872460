/*
 * Result row for a service type, keyed by Empresa and Revenda and validated by DataAnnotations.
 * Produtivo is a required single char, while TipoServicoOS may be null.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina;

public class ObterTipoServicoResult
{
    [Required]
    [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
    public int Empresa { get; set; }

    [Required]
    [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
    public int Revenda { get; set; }

    [Required]
    [MaxLength(6)]
    public string TipoServico { get; set; } = null!;

    [Required]
    [MaxLength(80)]
    public string DesTipoServico { get; set; } = null!;

    [Required]
    public char Produtivo { get; set; }

    public char? TipoServicoOS { get; set; }
}
