/*
 * Pairs new seller values with the identifying fields of the row to change.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class FatClienteVendedorEstruturaUpdateModel
    {
        public FatClienteVendedorModel NovosDadosRegistro { get; set; }
        public FatClienteVendedorBaseModel IdentificadorRegistro { get; set; }
    }
}
