/*
 * Holds the three-int key Empresa, OrigemTrafego and Subtipo.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class CacSubtipoTrafegoBaseModel
    {
        public int Empresa { get; set; }
        public int OrigemTrafego { get; set; }
        public int Subtipo { get; set; }
    }
}
