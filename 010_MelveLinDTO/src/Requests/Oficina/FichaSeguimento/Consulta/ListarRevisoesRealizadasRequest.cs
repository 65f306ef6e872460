/*
 * Only the chassis is needed, and Required rejects it when null or blank.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Oficina.FichaSeguimento.Consulta;

public class ListarRevisoesRealizadasRequest
{
    [Required]
    public string Chassi { get; set; }
}
