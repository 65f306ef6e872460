namespace MelveLin.DTO.Models.Fabrica.GM
{
    /// <summary>
    /// Update parameters: the new values from registroBase and the key the row is stored under
    /// (Original*) from registroOriginal.
    /// </summary>
    public class GmcGsaInformativoUpdateModel : GmcGsaInformativoModel
    {
        public int OriginalEmpresa { get; set; }
        public string OriginalInformativo { get; set; }

        public GmcGsaInformativoUpdateModel(GmcGsaInformativoModel registroBase, GmcGsaInformativoBaseModel registroOriginal)
        {
            OriginalEmpresa = registroOriginal.Empresa;
            OriginalInformativo = registroOriginal.Informativo;
            Empresa = registroBase.Empresa;
            Informativo = registroBase.Informativo;
            CodigoGsa = registroBase.CodigoGsa;
            Maodeobra = registroBase.Maodeobra;
            Tipo = registroBase.Tipo;
        }
    }
}
