/*
 * A single chassis key; Required fails on null or blank strings.
 */
using System.ComponentModel.DataAnnotations;
namespace MelveLin.DTO.Requests.Oficina.FichaSeguimento.Consulta;

public class ListarRevisoesPeriodicasRequest
{
    [Required]
    public string Chassi { get; set; }
}
