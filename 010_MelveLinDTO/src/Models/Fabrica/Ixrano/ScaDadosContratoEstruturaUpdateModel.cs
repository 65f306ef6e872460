/*
 * Pairs the replacement contract data with the base model that identifies which existing record an
 * update targets.
 */
using MelveLin.DTO.Models.Fabrica.Scania;

namespace MelveLin.DTO.Models.Fabrica.Ixrano
{
    public class ScaDadosContratoEstruturaUpdateModel
    {
        public ScaDadosContratoModel NovosDadosRegistro { get; set; }
        public ScaDadosContratoBaseModel IdentificadorRegistro { get; set; }

        public ScaDadosContratoEstruturaUpdateModel()
        {
        }
    }
}
