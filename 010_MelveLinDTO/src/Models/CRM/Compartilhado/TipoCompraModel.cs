/*
 * Pairs a TipoCompra code with its DesTipoCompra description text.
 */
namespace MelveLin.DTO.Models.CRM.Compartilhado
{
    public class TipoCompraModel
    {
        public int TipoCompra { get; set; }
        public string DesTipoCompra { get; set; }
    }
}
