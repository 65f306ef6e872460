/*
 * Pairs new ScaFatorGarantiaModel values with a ScaFatorGarantiaBaseModel that identifies the row.
 */
using MelveLin.DTO.Requests.Fabrica.Scania;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaFatorGarantiaEstruturaUpdateModel
    {
        public ScaFatorGarantiaModel NovosDadosRegistro { get; set; }
        public ScaFatorGarantiaBaseModel IdentificadorRegistro { get; set; }
    }
}
