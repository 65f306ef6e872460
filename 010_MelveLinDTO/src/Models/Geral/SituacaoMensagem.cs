namespace MelveLin.DTO.Models.Geral
{
    /// <summary>
    /// GER_MENSAGEM.SITUACAO: 'N' a new (unread) message, as the modules write it.
    /// </summary>
    public static class SituacaoMensagem
    {
        public const char N = 'N';
    }
}
