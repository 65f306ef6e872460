/*
 * Pairs new reference values with the identifying fields of the row to change.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class FatClienteReferenciaEstruturaUpdateModel
    {
        public FatClienteReferenciaModel NovosDadosRegistro { get; set; }
        public FatClienteReferenciaBaseModel IdentificadorRegistro { get; set; }
    }
}
