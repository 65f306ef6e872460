/*
 * Pairs new record values with the base model that identifies the record to change, matching
 * PecReciboGestDescarteUpdateModel's two constructor arguments.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecReciboGestDescarteEstruturaUpdateModel
    {
        public PecReciboGestDescarteModel NovosDadosRegistro { get; set; }
        public PecReciboGestDescarteBaseModel IdentificadorRegistro { get; set; }
    }
}
