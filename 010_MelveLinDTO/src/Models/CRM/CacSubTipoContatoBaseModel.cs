/*
 * Holds DesSubTipoContato and SubTipoContato, both strings; CacSubTipoContatoModel extends it.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class CacSubTipoContatoBaseModel
    {
        public string DesSubTipoContato { get; set; }
        public string SubTipoContato { get; set; }
    }
}
