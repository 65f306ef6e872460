/*
 * Update envelope: IdentificadorRegistro picks the record to change and NovosDadosRegistro holds
 * its new values.
 */
using MelveLin.DTO.Models.Pecas;

namespace MelveLin.DTO.Models.Geral.Documentos
{
    public class PecParametroScaniaEstruturaUpdateModel
    {
        public PecParametroScaniaModel NovosDadosRegistro { get; set; }
        public PecParametroScaniaBaseModel IdentificadorRegistro { get; set; }
    }
}
