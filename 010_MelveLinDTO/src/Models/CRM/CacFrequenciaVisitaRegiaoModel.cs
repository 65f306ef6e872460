/*
 * Adds a long Frequencia, 0 when unset, to the inherited key.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class CacFrequenciaVisitaRegiaoModel : CacFrequenciaVisitaRegiaoBaseModel
    {
        public long Frequencia { get; set; }
    }
}
