/*
 * Pairs a claim record of new values with an IdentificadorRegistro whose type comes from the
 * Results namespace.
 */
using MelveLin.DTO.Results.Fabrica.Scania;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaDadosGarantiaReclamacao2EstruturaUpdateModel
    {
        public ScaDadosGarantiaReclamacao2CodModel NovosDadosRegistro { get; set; }
        public ScaDadosGarantiaReclamacao2BaseModel IdentificadorRegistro { get; set; }
    }
}
