/*
 * A required model code of one to three characters and a required description of one to thirty
 * characters.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas;

public class PecModeloConsumoModel
{
    [Required, StringLength(3, MinimumLength = 1)]
    public string modelo { get; set; }

    [Required, StringLength(30, MinimumLength = 1)]
    public string desModelo { get; set; }
}
