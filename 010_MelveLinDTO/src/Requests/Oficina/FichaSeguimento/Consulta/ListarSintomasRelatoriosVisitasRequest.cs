/*
 * Identifies a report by company, dealership and NroRelatorio. Range holds Empresa to 1–999999 and
 * Revenda to 1–99; NroRelatorio has no range.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Oficina.FichaSeguimento.Consulta;

public class ListarSintomasRelatoriosVisitasRequest
{
    [Required]
    [Range(1, 999999, ErrorMessage = "Informe um valor entre 1 e 999999")]
    public int Empresa { get; set; }

    [Required]
    [Range(1, 99, ErrorMessage = "Informe um valor entre 1 e 999999")]
    public int Revenda { get; set; }

    [Required]
    public int NroRelatorio { get; set; }
}
