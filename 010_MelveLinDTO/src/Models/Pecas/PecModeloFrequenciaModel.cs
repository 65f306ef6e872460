/*
 * Same shape and limits as PecModeloConsumoModel: a one to three character code and a one to
 * thirty character description.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas;

public class PecModeloFrequenciaModel
{
    [Required, StringLength(3, MinimumLength = 1)]
    public string modelo { get; set; }

    [Required, StringLength(30, MinimumLength = 1)]
    public string desModelo { get; set; }
}
