/*
 * Carries only an int TipoContato, which reads zero on a fresh instance.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class CacSubTipoContatoDadosAdicionaisModel
    {
        public int TipoContato { get; set; }
    }
}
