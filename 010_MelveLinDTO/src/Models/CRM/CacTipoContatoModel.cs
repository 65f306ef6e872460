/*
 * Adds Empresa and redeclares TipoContato, hiding the base string of that name.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class CacTipoContatoModel : CacTipoContatoBaseModel
    {
        public int Empresa { get; set; }
        public string TipoContato { get; set; }
    }
}
