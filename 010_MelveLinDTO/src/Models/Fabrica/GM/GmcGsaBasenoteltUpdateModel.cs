namespace MelveLin.DTO.Models.Fabrica.GM
{
    /// <summary>
    /// Update parameters: the new values from registroBase and the key the row is stored under
    /// (Original*) from registroOriginal.
    /// </summary>
    public class GmcGsaBasenoteltUpdateModel : GmcGsaBasenoteltModel
    {
        public int OriginalEmpresa { get; set; }
        public int OriginalLtnote { get; set; }

        public GmcGsaBasenoteltUpdateModel(GmcGsaBasenoteltModel registroBase, GmcGsaBasenoteltBaseModel registroOriginal)
        {
            OriginalEmpresa = registroOriginal.Empresa;
            OriginalLtnote = registroOriginal.Ltnote;
            Empresa = registroBase.Empresa;
            Ltnote = registroBase.Ltnote;
            Descricao = registroBase.Descricao;
            DtaModificacao = registroBase.DtaModificacao;
            Tipo = registroBase.Tipo;
        }
    }
}
