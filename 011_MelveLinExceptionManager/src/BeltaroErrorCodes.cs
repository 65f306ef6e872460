namespace MelveLin.ExceptionManager
{
    /// <summary>
    /// The status codes a BeltaroException carries to the client: 208 asks the user to confirm
    /// a dialog (the code every "Operação necessita de confirmação" is thrown with).
    /// </summary>
    public static class BeltaroErrorCodes
    {
        public const int DIALOG = (int)ExceptionManager.StatusCodeDeErro.ValidarComUsuario;
    }
}
