/*
 * Pairs the full new address values with a separate identifier for the row being updated.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class FatClienteEnderecoEstruturaUpdateModel
    {
        public FatClienteEnderecoCompletoModel NovosDadosRegistro { get; set; }
        public FatClienteEnderecoBaseModel IdentificadorRegistro { get; set; }
    }
}
