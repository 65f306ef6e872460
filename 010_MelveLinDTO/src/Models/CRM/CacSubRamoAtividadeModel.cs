/*
 * Carries ramoAtividade as an int, unlike the string in CacRamoAtividadeModel.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class CacSubRamoAtividadeModel
    {
        public int ramoAtividade { get; set; }
    }
}
