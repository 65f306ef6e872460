namespace MelveLin.ExceptionManager
{
    /// <summary>
    /// HTTP status codes the Scania registration services give BeltaroException by name.
    /// </summary>
    public static class BeltaroCodigoErro
    {
        // codes made out: no file shows them; set to the database's values
        /// <summary>
        /// The record conflicts with one already stored (duplicate or inactive code): HTTP 409 Conflict.
        /// </summary>
        public const int RecursoConflitante = 409;
    }
}
