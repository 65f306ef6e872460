/*
 * Adds the DesSubtipo text to the three-int base key.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class CacSubtipoTrafegoModel : CacSubtipoTrafegoBaseModel
    {
        public string DesSubtipo { get; set; }
    }
}
