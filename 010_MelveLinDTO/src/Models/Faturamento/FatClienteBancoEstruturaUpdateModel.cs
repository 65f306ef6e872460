/*
 * Pairs new bank values in NovosDadosRegistro with the identifying fields of the row to change.
 */
namespace MelveLin.DTO.Models.Faturamento
{
    public class FatClienteBancoEstruturaUpdateModel
    {
        public FatClienteBancoModel NovosDadosRegistro { get; set; }
        public FatClienteBancoBaseModel IdentificadorRegistro { get; set; }
    }
}
