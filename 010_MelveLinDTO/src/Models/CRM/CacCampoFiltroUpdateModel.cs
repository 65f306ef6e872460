namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// Update parameters: the new values of every column plus the Original* keys of the stored row,
    /// so an update can also change a key and still find the row by its old one.
    /// </summary>
    public class CacCampoFiltroUpdateModel : CacCampoFiltroModel
    {
        public int OriginalCampoFiltro { get; set; }

        public CacCampoFiltroUpdateModel(CacCampoFiltroModel registroBase, CacCampoFiltroBaseModel registroOriginal)
        {
            OriginalCampoFiltro = registroOriginal.CampoFiltro;
            this.CampoFiltro = registroBase.CampoFiltro;
            this.DesCampoFiltro = registroBase.DesCampoFiltro;
        }
    }
}
