/*
 * Adds three IdNivel keys and NomeColunaPesquisada to every BuscaResgateRequest filter field,
 * which it inherits unchanged.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Fabrica.Selrozo.Relatorios
{
    public class BuscaResgateDetalhesRequest : BuscaResgateRequest
    {
        public string IdNivel1 { get; set; }
        public string IdNivel2 { get; set; }
        public string IdNivel3 { get; set; }

        public string NomeColunaPesquisada { get; set; }
    }
}
