/*
 * Adds Empresa and an int TipoContato, and redeclares both base strings, hiding them, so values
 * set through a base reference stay separate.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class CacSubTipoContatoModel : CacSubTipoContatoBaseModel
    {
        public int Empresa { get; set; }
        public int TipoContato { get; set; }
        public string DesSubTipoContato { get; set; }
        public string SubTipoContato { get; set; }
    }
}
