namespace MelveLin.DTO.Models.Ecommerce
{
    /// <summary>
    /// New values of a PEC_INTEGRACOES_ML row plus the key it had (OriginalIdIntMl), so the same
    /// update may change ID_INT_ML.
    /// </summary>
    public class PecIntegracoesMlUpdateModel : PecIntegracoesMlModel
    {
        public int OriginalIdIntMl { get; set; }

        public PecIntegracoesMlUpdateModel(PecIntegracoesMlModel registroBase, PecIntegracoesMlBaseModel registroOriginal)
        {
            OriginalIdIntMl = registroOriginal.IdIntMl;
            IdIntMl = registroBase.IdIntMl;
            IdIntegracao = registroBase.IdIntegracao;
            IdAplicacao = registroBase.IdAplicacao;
            ChaveSecreta = registroBase.ChaveSecreta;
            CodeTg = registroBase.CodeTg;
            AccessToken = registroBase.AccessToken;
            DtaUltimoRefresh = registroBase.DtaUltimoRefresh;
            UrlRedirect = registroBase.UrlRedirect;
            UrlAuth = registroBase.UrlAuth;
            UrlBarramento = registroBase.UrlBarramento;
            UrlBarramentoUrlConector = registroBase.UrlBarramentoUrlConector;
        }
    }
}
