/*
 * Keyed only by chassis, which Required rejects when null or blank.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Oficina.FichaSeguimento.Consulta;

public class ListarNecessidadesEspeciaisRequest
{
    [Required]
    public string Chassi { get; set; }
}
