/*
 * Carries the Empresa, Revenda and Cliente keys of a request, each one marked Required for model
 * validation.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento;

public class AbrirPastaDocVinculadosLgpdRequest
{
    [Required]
    public int Empresa { get; set; }

    [Required]
    public int Revenda { get; set; }

    [Required]
    public int Cliente { get; set; }
}
