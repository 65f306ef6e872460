/*
 * Takes only a chassis; Required turns away null, empty or whitespace input.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Oficina.FichaSeguimento.Consulta;

public class ListarProprietariosRequest
{
    [Required]
    public string Chassi { get; set; }
}
