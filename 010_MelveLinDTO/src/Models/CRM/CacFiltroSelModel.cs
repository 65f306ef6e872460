/*
 * Adds the decimal ValFiltro to the inherited key; it reads 0 when unset.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class CacFiltroSelModel : CacFiltroSelBaseModel
    {
        public decimal ValFiltro { get; set; }
    }
}
