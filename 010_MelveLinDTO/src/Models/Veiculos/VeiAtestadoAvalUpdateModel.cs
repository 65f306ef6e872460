namespace MelveLin.DTO.Models.Veiculos
{
    /// <summary>
    /// Update payload whose key may change: the Original* keys locate the stored row, the other
    /// fields carry the new values.
    /// </summary>
    public class VeiAtestadoAvalUpdateModel : VeiAtestadoAvalModel
    {
        public int OriginalCodigo { get; set; }
        public int OriginalEmpresa { get; set; }

        public VeiAtestadoAvalUpdateModel(VeiAtestadoAvalModel registroBase, VeiAtestadoAvalBaseModel registroOriginal)
        {
            this.OriginalCodigo = registroOriginal.Codigo;
            this.OriginalEmpresa = registroOriginal.Empresa;

            this.Empresa = registroBase.Empresa;
            this.Codigo = registroBase.Codigo;
            this.Atestado = registroBase.Atestado;
        }
    }
}
