/*
 * An update envelope that pairs new values with the key of the record to replace, using types from
 * the Fabrica.Selrozo namespace.
 */
using MelveLin.DTO.Models.Fabrica.Selrozo;

namespace MelveLin.DTO.Models.Oficina.Gestao
{
    public class ToyParametroRevalidacaoEstruturaUpdateModel
    {
        public ToyParametroRevalidacaoModel NovosDadosRegistro { get; set; }
        public ToyParametroRevalidacaoBaseModel IdentificadorRegistro { get; set; }
    }
}
