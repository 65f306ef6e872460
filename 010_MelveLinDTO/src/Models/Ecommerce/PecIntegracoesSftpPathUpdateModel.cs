namespace MelveLin.DTO.Models.Ecommerce
{
    /// <summary>
    /// New values of a PEC_INTEGRACOES_SFTP_PATH row. The update binds :IdIntsfptPath in SET and
    /// WHERE, so it keeps the original key: the row is chosen by it and the key is not changed.
    /// </summary>
    public class PecIntegracoesSftpPathUpdateModel : PecIntegracoesSftpPathModel
    {
        public PecIntegracoesSftpPathUpdateModel(PecIntegracoesSftpPathModel registroBase, PecIntegracoesSftpPathBaseModel registroOriginal)
        {
            IdIntsfptPath = registroOriginal.IdIntsfptPath;
            IdIntsfpt = registroBase.IdIntsfpt;
            IdFila = registroBase.IdFila;
            Path = registroBase.Path;
        }
    }
}
