/*
 * Pairs a client's new field values with the key of the record to update.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class FatClienteEstruturaUpdateModel
    {
        public FatClienteRequestModel NovosDadosRegistro { get; set; }
        public FatClienteBaseModel IdentificadorRegistro { get; set; }
    }
}
