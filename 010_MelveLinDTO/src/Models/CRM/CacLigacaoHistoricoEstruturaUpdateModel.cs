/*
 * Pairs a full CacLigacaoHistoricoModel of new values with the four-part key of the stored record.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class CacLigacaoHistoricoEstruturaUpdateModel
    {
        public CacLigacaoHistoricoModel NovosDadosRegistro { get; set; }
        public CacLigacaoHistoricoBaseModel IdentificadorRegistro { get; set; }
    }
}
