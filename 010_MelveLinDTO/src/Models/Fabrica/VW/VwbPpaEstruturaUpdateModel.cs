/*
 * Pairs new PPA values with the Empresa, Revenda, month and year key.
 */
namespace MelveLin.DTO.Models.Fabrica.VW
{
    public class VwbPpaEstruturaUpdateModel
    {
        public VwbPpaModel NovosDadosRegistro { get; set; }
        public VwbPpaBaseModel IdentificadorRegistro { get; set; }
    }
}
