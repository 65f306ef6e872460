/*
 * Validates two text fields: Vendedor is required and limited to 50 characters, while Autorizante
 * may be null and is limited to 40.
 */
using System.ComponentModel.DataAnnotations;

namespace Beltaro.Automotivo.Relatorios.DTO.Requests;

public class AssinaturaVeiculoModel
{
    [Required]
    [MaxLength(50)]
    public string Vendedor { get; set; }

    [MaxLength(40)]
    public string? Autorizante { get; set; }
}
