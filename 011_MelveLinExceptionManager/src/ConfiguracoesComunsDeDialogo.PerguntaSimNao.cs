namespace MelveLin.ExceptionManager
{
    /// <summary>
    /// The identificacaoParametroComunicacao: form of the Yes/No dialog the callers write.
    /// </summary>
    public partial class ConfiguracoesComunsDeDialogo
    {
        /// <summary>
        /// Yes/No dialog that carries the identifier the answer refers back to (e.g. the slip
        /// number), kept as the dialog's complementary information.
        /// </summary>
        public static BeltaroDialogConfirmationModel PerguntaSimNao(string mensagem, object identificacaoParametroComunicacao)
        {
            return PerguntaSimNao(mensagem, informacoesComplementares: identificacaoParametroComunicacao);
        }
    }
}
