/*
 * Carries a single ramoAtividade string; CacSubRamoAtividadeModel holds it as int.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class CacRamoAtividadeModel
    {
        public string ramoAtividade { get; set; }
    }
}
