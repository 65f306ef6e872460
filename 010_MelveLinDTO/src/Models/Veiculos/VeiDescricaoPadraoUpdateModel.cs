namespace MelveLin.DTO.Models.Veiculos
{
    /// <summary>
    /// Update payload whose key may change: the Original* keys locate the stored row, the other
    /// fields carry the new values.
    /// </summary>
    public class VeiDescricaoPadraoUpdateModel
    {
        public int OriginalEmpresa { get; set; }
        public string OriginalDescricaoPadrao { get; set; }

        public int Empresa { get; set; }
        public string DescricaoPadrao { get; set; }
        public string TextoPadrao { get; set; }

        public VeiDescricaoPadraoUpdateModel(VeiDescricaoPadraoModel registroBase, VeiDescricaoPadraoBaseModel registroOriginal)
        {
            this.OriginalEmpresa = registroOriginal.Empresa;
            this.OriginalDescricaoPadrao = registroOriginal.DescricaoPadrao;

            this.Empresa = registroBase.Empresa;
            this.DescricaoPadrao = registroBase.DescricaoPadrao;
            this.TextoPadrao = registroBase.TextoPadrao;
        }
    }
}
