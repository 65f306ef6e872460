namespace MelveLin.ExceptionManager
{
    /// <summary>
    /// Status codes the parts modules give BeltaroException by name: OperacaoNecessitaConfirmacao
    /// is 208 (StatusCodeDeErro.ValidarComUsuario, the status the OP_CONF dialogs use) and
    /// ErroGenerico is 500 (StatusCodeDeErro.ErroGenerico).
    /// </summary>
    public enum BadRequestCodes
    {
        OperacaoNecessitaConfirmacao = ExceptionManager.StatusCodeDeErro.ValidarComUsuario,
        ErroGenerico = ExceptionManager.StatusCodeDeErro.ErroGenerico
    }
}
