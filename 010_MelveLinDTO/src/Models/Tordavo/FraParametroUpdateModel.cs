/*
 * Builds an update record from two inputs: the new column values and the key of the stored record.
 * The only constructor requires both, so an instance always starts as a complete copy of
 * registroBase plus one original id.
 */
namespace MelveLin.DTO.Models.Tordavo
{
    /// <summary>
    /// Update parameters: the new values of every column plus the Original* keys of the stored row,
    /// so an update can also change a key and still find the row by its old one.
    /// </summary>
    public class FraParametroUpdateModel : FraParametroModel
    {
        /// <summary>
        /// Of registroOriginal only IdFraParam is read; its Empresa and Revenda are never used, so
        /// they have no Original counterpart here.
        /// </summary>
        public int OriginalIdFraParam { get; set; }

        /// <summary>
        /// Both arguments must be non-null: the first statement dereferences registroOriginal and
        /// the rest dereference registroBase, so a null in either throws NullReferenceException
        /// before the object is complete.
        /// </summary>
        public FraParametroUpdateModel(FraParametroModel registroBase, FraParametroBaseModel registroOriginal)
        {
            // Example: registroBase.IdFraParam 7 and registroOriginal.IdFraParam 5 give IdFraParam
            // 7 and OriginalIdFraParam 5, which describes the id changing from 5 to 7.
            OriginalIdFraParam = registroOriginal.IdFraParam;
            this.Empresa = registroBase.Empresa;
            this.Revenda = registroBase.Revenda;
            this.IdFraParam = registroBase.IdFraParam;
            // Every copied value is a string, int or int?, so changing registroBase after
            // construction does not affect this instance.
            this.MarcaPadrao = registroBase.MarcaPadrao;
            this.GrupoPadrao = registroBase.GrupoPadrao;
            this.EspecificacaoIdEan = registroBase.EspecificacaoIdEan;
            this.Ativo = registroBase.Ativo;
            this.AzureFunctionsKey = registroBase.AzureFunctionsKey;
            this.AzureFunctionsUrl = registroBase.AzureFunctionsUrl;
            this.ClientId = registroBase.ClientId;
            this.ClientIdV1 = registroBase.ClientIdV1;
            this.ClientSecret = registroBase.ClientSecret;
            this.ClientSecretV1 = registroBase.ClientSecretV1;
            this.Empresa = registroBase.Empresa;
            this.EspecificacaoIdNcm = registroBase.EspecificacaoIdNcm;
            this.GrantType = registroBase.GrantType;
            this.GrantTypeV1 = registroBase.GrantTypeV1;
            this.Mercadoid = registroBase.Mercadoid;
            this.PageSizeConsultaApi = registroBase.PageSizeConsultaApi;
            this.PecCodSegmentoNcm = registroBase.PecCodSegmentoNcm;
            this.PecaCategoria = registroBase.PecaCategoria;
            this.PecaCodigoTributacaoE = registroBase.PecaCodigoTributacaoE;
            this.PecaCodigoTributacaoS = registroBase.PecaCodigoTributacaoS;
            this.PecaDescricao = registroBase.PecaDescricao;
            this.PecaGrupo = registroBase.PecaGrupo;
            this.PecaGrupoDesconto = registroBase.PecaGrupoDesconto;
            this.PecaMarca = registroBase.PecaMarca;
            this.PecaPeso = registroBase.PecaPeso;
            this.PecaPreco = registroBase.PecaPreco;
            this.PecaQtd = registroBase.PecaQtd;
            this.Revenda = registroBase.Revenda;
        }
    }
}
