/*
 * Pairs a one-character area code with a required description of at most 20 characters.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA;

public class RennotiaAreaAtuacaoModel
{
    [Required]
    public char Area { get; set; }

    [Required]
    [MaxLength(20)]
    public string DesArea { get; set; }
}
