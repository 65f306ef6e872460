/*
 * Pairs the new values for a record with the key identifying the record they replace.
 */
namespace MelveLin.DTO.Models.VeiculoAtendimento
{
    public class VeiComponenteAvalEstruturaUpdateModel
    {
        public VeiComponenteAvalModel? NovosDadosRegistro { get; set; }
        public VeiComponenteAvalBaseModel? IdentificadorRegistro { get; set; }
    }
}
