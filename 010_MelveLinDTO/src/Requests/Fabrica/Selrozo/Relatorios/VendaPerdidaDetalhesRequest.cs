/*
 * Adds three IdNivel keys and NomeColunaPesquisada to the fields inherited from the
 * VendaPerdidaRequest filter.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Fabrica.Selrozo.Relatorios
{
    public class VendaPerdidaDetalhesRequest : VendaPerdidaRequest
    {
        public string IdNivel1 { get; set; }
        public string IdNivel2 { get; set; }
        public string IdNivel3 { get; set; }

        public string NomeColunaPesquisada { get; set; }
    }
}
