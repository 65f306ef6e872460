/*
 * Pairs a parameter record's new values with the base record that identifies the row before the
 * change.
 */
using MelveLin.DTO.Models.Fabrica.Scania;

namespace MelveLin.DTO.Models.Fabrica.Ixrano
{
    public class ScaParametroEstruturaUpdateModel
    {
        public ScaParametroModel NovosDadosRegistro { get; set; }
        public ScaParametroBaseModel IdentificadorRegistro { get; set; }
    }
}
