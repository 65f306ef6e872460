/*
 * Pairs new VeiAtestadoAvalModel values with the Empresa and Codigo of the record to replace.
 */
namespace MelveLin.DTO.Models.Veiculos
{
    public class VeiAtestadoAvalEstruturaUpdateModel
    {
        public VeiAtestadoAvalModel NovosDadosRegistro { get; set; }
        public VeiAtestadoAvalBaseModel IdentificadorRegistro { get; set; }
    }
}
