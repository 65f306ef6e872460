/*
 * Keyed only by chassis; Required fails on null, empty or whitespace strings.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Oficina.FichaSeguimento.Consulta;

public class ListarMovimentoHistoricoConversaoRequest
{
    [Required]
    public string Chassi { get; set; }
}
