/*
 * Holds a required impressora code and an optional desImpressora text.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas;

public class GerImpressora
{
    [Required]
    public int impressora { get; set; }
    public string? desImpressora { get; set; }
}
