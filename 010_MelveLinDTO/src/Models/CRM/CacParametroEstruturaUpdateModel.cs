/*
 * Carries a full parameter record together with a separate base record for one update.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class CacParametroEstruturaUpdateModel
    {
        public CacParametroModel NovosDadosRegistro { get; set; }
        public CacParametroBaseModel IdentificadorRegistro { get; set; }
    }
}
