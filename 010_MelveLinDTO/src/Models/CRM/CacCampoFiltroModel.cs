namespace MelveLin.DTO.Models.CRM
{
    public class CacCampoFiltroModel : CacCampoFiltroBaseModel
    {
        public int CampoFiltro { get; set; }
        public string DesCampoFiltro { get; set; }
    }
}
