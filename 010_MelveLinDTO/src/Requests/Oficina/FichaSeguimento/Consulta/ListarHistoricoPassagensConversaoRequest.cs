/*
 * Lookup by chassis alone; Required rejects null, empty or whitespace values.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Oficina.FichaSeguimento.Consulta;

public class ListarHistoricoPassagensConversaoRequest
{
    [Required]
    public string Chassi { get; set; }
}
