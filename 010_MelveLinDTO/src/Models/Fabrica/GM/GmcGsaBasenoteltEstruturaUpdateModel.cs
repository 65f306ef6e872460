/*
 * Pairs the new basenotelt values with the key of the row to update.
 */
namespace MelveLin.DTO.Models.Fabrica.GM
{
    public class GmcGsaBasenoteltEstruturaUpdateModel
    {
        public GmcGsaBasenoteltModel NovosDadosRegistro { get; set; }
        public GmcGsaBasenoteltBaseModel IdentificadorRegistro { get; set; }
    }
}
