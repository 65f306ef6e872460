/*
 * Extends the simplified-transfer identifier with a list of per-revenda entries to be transferred.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Pecas
{
    public class RealizarNovaTransferenciaSimplificada : IdentificadorTransferenciaSimplificada
    {
        public List<RevendaNovaTransfSimplificadaModel> TransferenciaSimplificada { get; set; }
    }
}
