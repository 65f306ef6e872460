namespace MelveLin.DTO.Models.Fabrica.GM
{
    /// <summary>
    /// Update parameters: the new values from registroBase and the key the row is stored under
    /// (Original*) from registroOriginal.
    /// </summary>
    public class GmcGsaBasenoteUpdateModel : GmcGsaBasenoteModel
    {
        public int OriginalEmpresa { get; set; }
        public string OriginalMaodeobra { get; set; }
        public int OriginalSubsecao { get; set; }

        public GmcGsaBasenoteUpdateModel(GmcGsaBasenoteModel registroBase, GmcGsaBasenoteBaseModel registroOriginal)
        {
            OriginalEmpresa = registroOriginal.Empresa;
            OriginalMaodeobra = registroOriginal.Maodeobra;
            OriginalSubsecao = registroOriginal.Subsecao;
            Empresa = registroBase.Empresa;
            Maodeobra = registroBase.Maodeobra;
            Subsecao = registroBase.Subsecao;
            Nota = registroBase.Nota;
            Publicacao = registroBase.Publicacao;
            TipoNota = registroBase.TipoNota;
        }
    }
}
