/*
 * Pairs the new values of a portfolio row with the key of the row to change.
 */
namespace MelveLin.DTO.Models.VEP
{
    public class CacCarteiraVendedorEstruturaUpdateModel
    {
        public CacCarteiraVendedorModel NovosDadosRegistro { get; set; }
        public CacCarteiraVendedorBaseModel IdentificadorRegistro { get; set; }
    }
}
