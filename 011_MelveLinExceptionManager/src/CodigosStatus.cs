namespace MelveLin.ExceptionManager
{
    /// <summary>
    /// HTTP status the modules give BeltaroException by name; PreconditionFailed (412) is the
    /// status of a message for the user (see ExceptionManager.StatusCodeDeErro.MensagemDoUsuario).
    /// </summary>
    public enum eExceptionCodes
    {
        PreconditionFailed = 412
    }

    /// <summary>
    /// Same status under the name the vehicle modules use.
    /// </summary>
    public enum HttpStatusCodes
    {
        PreconditionFailed = 412,
        // The status of an answer that carries a yes/no dialog to confirm (see
        // ConfiguracoesComunsDeDialogo.PerguntaSimNao callers).
        ConfirmarOperacao = 208
    }
}
