/*
 * Chassis-only request; Required rejects null, empty or whitespace values.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Oficina.FichaSeguimento.Consulta;

public class ListarRelatoriosVisitasRequest
{
    [Required]
    public string Chassi { get; set; }
}
