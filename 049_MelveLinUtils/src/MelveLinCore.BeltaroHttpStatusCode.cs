namespace MelveLinCore
{
    /// <summary>
    /// HTTP status codes named by the controllers' ProducesResponseType attributes.
    /// </summary>
    public enum BeltaroHttpStatusCode
    {
        Success_OK = 200,
        ClientError_PreconditionFailed = 412,
        ServerError_InternalServerError = 500
    }
}
