/*
 * Pairs the new values of a taxa capa row with the key it is stored under, matching
 * VeiTaxaCapaUpdateModel's two constructor arguments.
 */
namespace MelveLin.DTO.Models.Veiculos
{
    public class VeiTaxaCapaEstruturaUpdateModel
    {
        public VeiTaxaCapaModel NovosDadosRegistro { get; set; }
        public VeiTaxaCapaBaseModel IdentificadorRegistro { get; set; }
    }
}
