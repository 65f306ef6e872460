/*
 * An update payload: the new CacCargoModel values beside the CacCargoBaseModel key they apply to.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class CacCargoEstruturaUpdateModel
    {
        public CacCargoModel NovosDadosRegistro { get; set; }
        public CacCargoBaseModel IdentificadorRegistro { get; set; }
    }
}
