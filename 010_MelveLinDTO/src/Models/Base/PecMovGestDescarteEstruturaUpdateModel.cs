/*
 * Wraps an update as two objects, NovosDadosRegistro and IdentificadorRegistro; either is null
 * until assigned.
 */
using MelveLin.DTO.Models.Pecas;

namespace MelveLin.DTO.Models.Base
{
    public class PecMovGestDescarteEstruturaUpdateModel
    {
        public PecMovGestDescarteModel NovosDadosRegistro { get; set; }
        public PecMovGestDescarteBaseModel IdentificadorRegistro { get; set; }
    }
}
