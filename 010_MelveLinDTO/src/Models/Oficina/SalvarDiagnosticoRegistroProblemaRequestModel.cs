/*
 * Request to save a diagnosis: company, source problem number and the problem record fields, all
 * marked required.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina;

public class SalvarDiagnosticoRegistroProblemaRequestModel
{
    [Required]
    public int Empresa { get; set; }

    [Required]
    public int ProblemaOrigem { get; set; }

    [Required]
    public OfiRegistroProblemaBaseModel Registro { get; set; } = null!;
}
