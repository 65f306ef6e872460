/*
 * Update pair: new OfiCicloVidaModel values plus an OfiCicloVidaBaseModel identifying the row.
 */
using MelveLin.DTO.Models.Oficina;

namespace MelveLin.DTO.Models.Geral
{
    public class OfiCicloVidaEstruturaUpdateModel
    {
        public OfiCicloVidaModel NovosDadosRegistro { get; set; }
        public OfiCicloVidaBaseModel IdentificadorRegistro { get; set; }
    }
}
