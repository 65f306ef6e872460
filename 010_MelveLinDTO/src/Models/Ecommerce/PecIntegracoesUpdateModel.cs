/*
 * Flattens an edited integration row and the key it was loaded under into one parameter object for
 * the update.
 */
namespace MelveLin.DTO.Models.Ecommerce
{
    /// <summary>
    /// New values of a PEC_INTEGRACOES row plus the key it had (OriginalIdIntegracao), so the same
    /// update may change ID_INTEGRACAO.
    /// </summary>
    public class PecIntegracoesUpdateModel : PecIntegracoesModel
    {
        /// <summary>
        /// Holds ID_INTEGRACAO as it was loaded; when the key changes from 12 to 15, this is 12 and
        /// IdIntegracao is 15.
        /// </summary>
        public int OriginalIdIntegracao { get; set; }

        /// <summary>
        /// Both arguments are dereferenced, so a null one throws NullReferenceException. The old
        /// key comes only from registroOriginal and everything else comes from registroBase. A
        /// property added to PecIntegracoesModel but not copied here stays at its type default.
        /// </summary>
        public PecIntegracoesUpdateModel(PecIntegracoesModel registroBase, PecIntegracoesBaseModel registroOriginal)
        {
            OriginalIdIntegracao = registroOriginal.IdIntegracao;
            IdIntegracao = registroBase.IdIntegracao;
            Empresa = registroBase.Empresa;
            Revenda = registroBase.Revenda;
            Integracao = registroBase.Integracao;
            ApplicationId = registroBase.ApplicationId;
            SourceApplicationId = registroBase.SourceApplicationId;
            PathApi = registroBase.PathApi;
            UserApi = registroBase.UserApi;
            PasswordApi = registroBase.PasswordApi;
            VisibilityTimeout = registroBase.VisibilityTimeout;
            IntegrationType = registroBase.IntegrationType;
            Active = registroBase.Active;
            TypeIntegration = registroBase.TypeIntegration;
            SkuEmpRev = registroBase.SkuEmpRev;
            SkuItemInterno = registroBase.SkuItemInterno;
            Configuracoes = registroBase.Configuracoes;
            UrlConector = registroBase.UrlConector;
        }
    }
}
