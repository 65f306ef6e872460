/*
 * Pairs the new informativo values with the key of the row to update.
 */
namespace MelveLin.DTO.Models.Fabrica.GM
{
    public class GmcGsaInformativoEstruturaUpdateModel
    {
        public GmcGsaInformativoModel NovosDadosRegistro { get; set; }
        public GmcGsaInformativoBaseModel IdentificadorRegistro { get; set; }
    }
}
