namespace MelveLin.DTO.Models.CRM
{
    /// <summary>
    /// Update parameters: the new values of every column plus the Original* keys of the stored row,
    /// so an update can also change a key and still find the row by its old one.
    /// </summary>
    public class CacFiltroSelUpdateModel : CacFiltroSelModel
    {
        public int OriginalEmpresa { get; set; }
        public int OriginalRevenda { get; set; }
        public long OriginalPastaSelecao { get; set; }
        public long OriginalSelecao { get; set; }
        public int OriginalCampoFiltro { get; set; }

        public CacFiltroSelUpdateModel(CacFiltroSelModel registroBase, CacFiltroSelBaseModel registroOriginal)
        {
            OriginalEmpresa = registroOriginal.Empresa;
            OriginalRevenda = registroOriginal.Revenda;
            OriginalPastaSelecao = registroOriginal.PastaSelecao;
            OriginalSelecao = registroOriginal.Selecao;
            OriginalCampoFiltro = registroOriginal.CampoFiltro;
            this.Empresa = registroBase.Empresa;
            this.Revenda = registroBase.Revenda;
            this.PastaSelecao = registroBase.PastaSelecao;
            this.Selecao = registroBase.Selecao;
            this.CampoFiltro = registroBase.CampoFiltro;
            this.ValFiltro = registroBase.ValFiltro;
        }
    }
}
