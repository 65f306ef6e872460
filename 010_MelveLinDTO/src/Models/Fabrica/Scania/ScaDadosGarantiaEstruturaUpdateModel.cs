/*
 * Pairs the new warranty values with the key of the row being changed. The key type comes from the
 * Scania requests namespace.
 */
using MelveLin.DTO.Requests.Fabrica.Scania;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaDadosGarantiaEstruturaUpdateModel
    {
        public ScaDadosGarantiaCodModel NovosDadosRegistro { get; set; }
        public ScaDadosGarantiaBaseModel IdentificadorRegistro { get; set; }
    }
}
