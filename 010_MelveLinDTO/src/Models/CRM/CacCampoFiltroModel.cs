/*
 * Adds DesCampoFiltro to the inherited CampoFiltro key; it is null until set.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class CacCampoFiltroModel : CacCampoFiltroBaseModel
    {
        public string DesCampoFiltro { get; set; }
    }
}
