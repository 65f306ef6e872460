
/*
 * Holds four fields of one record, named in lowercase and snake_case unlike the PascalCase models
 * beside it.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class CacOrigemTrafegoModel
    {
        public int empresa { get; set; }
        public int origemTrafego { get; set; }
        public string desOrigemTrafego { get; set; }
        public string tipo_midia { get; set; }
    }
}
