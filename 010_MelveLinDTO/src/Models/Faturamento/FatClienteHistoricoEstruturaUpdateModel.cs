/*
 * Pairs new history data with the key of the row it replaces; these are the two inputs that
 * FatClienteHistoricoUpdateModel's constructor takes.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class FatClienteHistoricoEstruturaUpdateModel
    {
        public FatClienteHistoricoModel NovosDadosRegistro { get; set; }
        public FatClienteHistoricoBaseModel IdentificadorRegistro { get; set; }
    }
}
