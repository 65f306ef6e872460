/*
 * Needs only a chassis; a null, empty or whitespace value fails Required.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Oficina.FichaSeguimento.Consulta;

public class ListarOpcionaisRequest
{
    [Required]
    public string Chassi { get; set; }
}
