namespace MelveLin.DTO.Models.Fabrica.GM
{
    /// <summary>
    /// Update parameters: the new values from registroBase and the key the row is stored under
    /// (Original*) from registroOriginal.
    /// </summary>
    public class GmcGsaModeloUpdateModel : GmcGsaModeloModel
    {
        public int OriginalEmpresa { get; set; }
        public string OriginalCodigoGsa { get; set; }

        public GmcGsaModeloUpdateModel(GmcGsaModeloModel registroBase, GmcGsaModeloBaseModel registroOriginal)
        {
            OriginalEmpresa = registroOriginal.Empresa;
            OriginalCodigoGsa = registroOriginal.CodigoGsa;
            Empresa = registroBase.Empresa;
            CodigoGsa = registroBase.CodigoGsa;
            AnoModelo = registroBase.AnoModelo;
            DescModelo = registroBase.DescModelo;
            DtaModificacao = registroBase.DtaModificacao;
            IdModelo = registroBase.IdModelo;
            LetraVin = registroBase.LetraVin;
            Plataforma = registroBase.Plataforma;
            TipoModelo = registroBase.TipoModelo;
        }
    }
}
