/*
 * Pairs this claim's NovosDadosRegistro values with an IdentificadorRegistro whose type comes from
 * the Results namespace.
 */
using MelveLin.DTO.Results.Fabrica.Scania;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaDadosGarantiaReclamacaoEstruturaUpdateModel
    {
        public ScaDadosGarantiaReclamacaoCodModel NovosDadosRegistro { get; set; }
        public ScaDadosGarantiaReclamacaoBaseModel IdentificadorRegistro { get; set; }
    }
}
