/*
 * Pairs new payment values with the identifying fields of the row to change.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class FatClientePagtoEstruturaUpdateModel
    {
        public FatClientePagtoModel NovosDadosRegistro { get; set; }
        public FatClientePagtoBaseModel IdentificadorRegistro { get; set; }
    }
}
