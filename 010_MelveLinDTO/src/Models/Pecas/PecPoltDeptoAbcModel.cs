/*
 * Holds a department's policy value for one ABC curve letter. Politica and Valorizacao are
 * nullable and may be absent.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas;
public class PecPoltDeptoAbcModel
{
    [Required]
    public int Empresa { get; set; }

    [Required]
    public int Revenda { get; set; }

    [Required]
    public int Depto { get; set; }

    [Required]
    public char Curva { get; set; }

    public decimal? Politica { get; set; }

    [MaxLength(50)]
    public string Descricao { get; set; }

    public char? Valorizacao { get; set; }
}
