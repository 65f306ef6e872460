/*
 * Request for visit-report data, with company, Revenda and user all marked required for model
 * validation.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina;

public class InputVisitaRelRequestModel
{
    [Required]
    public int Empresa { get; set; }
    [Required]
    public int Revenda { get; set; }
    [Required]
    public int Usuario { get; set; }
}
