/*
 * Holds DesTipoContato and TipoContato strings; CacTipoContatoModel extends it.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class CacTipoContatoBaseModel
    {
        public string DesTipoContato { get; set; }
        public string TipoContato { get; set; }
    }
}
