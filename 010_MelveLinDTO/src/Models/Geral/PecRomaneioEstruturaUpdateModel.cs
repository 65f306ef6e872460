/*
 * Carries a romaneio update as two parts: the new values of the record and the key that identifies
 * the record being changed.
 */
using MelveLin.DTO.Models.Pecas;

namespace MelveLin.DTO.Models.Geral
{
    public class PecRomaneioEstruturaUpdateModel
    {
        public PecRomaneioModel NovosDadosRegistro { get; set; }
        public PecRomaneioBaseModel IdentificadorRegistro { get; set; }
    }
}
