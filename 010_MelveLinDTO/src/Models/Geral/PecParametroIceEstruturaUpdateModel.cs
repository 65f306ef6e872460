/*
 * Update pair: new PecParametroIceModel values plus a PecParametroIceBaseModel identifying the
 * row.
 */
using MelveLin.DTO.Models.Compartilhados;

namespace MelveLin.DTO.Models.Geral
{
    public class PecParametroIceEstruturaUpdateModel
    {
        public PecParametroIceModel NovosDadosRegistro { get; set; }
        public PecParametroIceBaseModel IdentificadorRegistro { get; set; }
    }
}
