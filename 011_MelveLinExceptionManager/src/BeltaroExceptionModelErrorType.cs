namespace MelveLin.ExceptionManager
{
    /// <summary>
    /// HTTP status codes of the error replies: 412 for validation messages (text), 500 for
    /// unhandled errors (BeltaroExceptionModel).
    /// </summary>
    public enum BeltaroExceptionModelErrorType
    {
        InputValidation = 412,
        UnhandledError = 500
    }
}
