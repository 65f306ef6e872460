/*
 * Update pair: new OfiCicloVidaContatoModel values plus a base-model identifier for the row.
 */
using MelveLin.DTO.Models.Oficina;

namespace MelveLin.DTO.Models.Geral
{
    public class OfiCicloVidaContatoEstruturaUpdateModel
    {
        public OfiCicloVidaContatoModel NovosDadosRegistro { get; set; }
        public OfiCicloVidaContatoBaseModel IdentificadorRegistro { get; set; }
    }
}
