/*
 * Takes one Chassi; Required rejects null, empty and whitespace-only strings.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Oficina.FichaSeguimento.Consulta
{
    public class ListarHistoricoSegurosRequest
    {
        [Required]
        public string Chassi { get; set; }
    }
}
