namespace MelveLin.DTO.Models.Ecommerce
{
    /// <summary>
    /// New values of PEC_INTEGRACOES_SFTP rows. The update binds the same name in SET and WHERE,
    /// so the identifying field (IdIntsfpt when above zero, otherwise IdIntegracao when above
    /// zero) keeps the original value and selects the rows.
    /// </summary>
    public class PecIntegracoesSftpUpdateModel : PecIntegracoesSftpModel
    {
        public PecIntegracoesSftpUpdateModel(PecIntegracoesSftpModel registroBase, PecIntegracoesSftpBaseModel registroOriginal)
        {
            IdIntsfpt = registroBase.IdIntsfpt;
            IdIntegracao = registroBase.IdIntegracao;
            Descricao = registroBase.Descricao;
            Host = registroBase.Host;
            Porta = registroBase.Porta;
            Usuario = registroBase.Usuario;
            Senha = registroBase.Senha;

            if (registroOriginal.SelecionaPorIntegracao())
            {
                IdIntegracao = registroOriginal.IdIntegracao;
            }
            else
            {
                IdIntsfpt = registroOriginal.IdIntsfpt;
            }
        }
    }
}
