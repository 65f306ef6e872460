/*
 * Pairs IdentificadorRegistro, the base key record, with NovosDadosRegistro, the full record
 * holding the new values.
 */
using MelveLin.DTO.Requests.Fabrica.Scania;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaDadosGarantiaProdutosEstruturaUpdateModel
    {
        public ScaDadosGarantiaProdutosBaseModel IdentificadorRegistro { get; set; }
        public ScaDadosGarantiaProdutosModel NovosDadosRegistro { get; set; }
    }
}
