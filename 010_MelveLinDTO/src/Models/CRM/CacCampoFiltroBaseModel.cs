/*
 * The key of a CacCampoFiltro record: a single int, 0 when unset.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class CacCampoFiltroBaseModel
    {
        public int CampoFiltro { get; set; }
    }
}
