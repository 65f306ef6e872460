/*
 * Same single Chassi shape as ListarHistoricoSegurosRequest, but a separate type.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Oficina.FichaSeguimento.Consulta
{
    public class ListarObservacoesRequest
    {       
        [Required]
        public string Chassi { get; set; }
    }
}
