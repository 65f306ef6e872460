namespace MelveLin.Utils.Enums
{
    /// <summary>
    /// HTTP status codes the modules give to BeltaroException.
    /// </summary>
    public static class HTTP
    {
        public const int FORBIDDEN = 403;
        public const int PRECONDITION_FAILED = 412;
    }
}
