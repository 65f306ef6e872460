/*
 * Pairs new values with the existing row's key, matching the two FatViaTransporteUpdateModel
 * constructor parameters.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class FatViaTransporteEstruturaUpdateModel
    {
        public FatViaTransporteModel NovosDadosRegistro { get; set; }

        public FatViaTransporteBaseModel IdentificadorRegistro { get; set; }
    }
}
