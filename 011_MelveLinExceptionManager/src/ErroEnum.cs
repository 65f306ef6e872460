namespace MelveLin.ExceptionManager
{
    /// <summary>
    /// Status codes of the errors the modules raise by name; DialogoDeConfirmacao is 208
    /// (StatusCodeDeErro.ValidarComUsuario), the status of a question the user must confirm.
    /// </summary>
    public enum ErroEnum
    {
        DialogoDeConfirmacao = 208
    }
}
