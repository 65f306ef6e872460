/*
 * Pairs the key of an existing record with the new values to store for it.
 */
using MelveLin.DTO.Models.Fabrica.Ixrano;

namespace MelveLin.DTO.Attributes
{
    public class ScaDadosGarantiaDesmembraEstruturaUpdateModel
    {
        public ScaDadosGarantiaDesmembraBaseModel IdentificadorRegistro { get; set; }
        public ScaDadosGarantiaDesmembraModel NovosDadosRegistro { get; set; }
    }
}
