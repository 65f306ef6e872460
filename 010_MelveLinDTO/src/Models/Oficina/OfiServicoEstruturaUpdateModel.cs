/*
 * Pairs the new service data with the key of the record being replaced.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class OfiServicoEstruturaUpdateModel
    { 
        public OfiServicoModel NovosDadosRegistro { get; set; }

        public OfiServicoBaseModel IdentificadorRegistro { get; set; }
    }
}
