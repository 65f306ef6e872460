/*
 * Couples replacement VeiCorInternaModel values with the Empresa and Cor of the stored record, so
 * the new values may carry a different Cor.
 */
namespace MelveLin.DTO.Models.VeiCoresInternas
{
    public class VeiCorInternaEstruturaUpdateModel
    {
        public VeiCorInternaModel NovosDadosRegistro { get; set; }
        public VeiCorInternaBaseModel IdentificadorRegistro { get; set; }
    }
}
