/*
 * Request carrying Empresa, Revenda and Contato, each marked Required, plus an OrdemServico flag
 * with no attribute that defaults to false.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA;

public class InicializaMenuSintomasRequest
{
    [Required]
    public int Empresa { get; set; }

    [Required]
    public int Revenda { get; set; }

    [Required]
    public long Contato { get; set; }

    public bool OrdemServico { get; set; }
}
