/*
 * Pairs new ScaNaturezaGarantiaModel values with a ScaNaturezaGarantiaBaseModel identifying the
 * row to update.
 */
using MelveLin.DTO.Requests.Fabrica.Scania;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaNaturezaGarantiaEstruturaUpdateModel
    {
        public ScaNaturezaGarantiaModel NovosDadosRegistro { get; set; }
        public ScaNaturezaGarantiaBaseModel IdentificadorRegistro { get; set; }
    }
}
