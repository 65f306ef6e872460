namespace MelveLin.Infra.Controller
{
    /// <summary>
    /// The HTTP statuses the actions declare in their HttpXxxBeltaro attributes, by name.
    /// </summary>
    public enum MelveLinStatusCode
    {
        OK = 200,
        BadRequest = 400,
        PreconditionFailed = 412,
        InternalServerError = 500,
        ServiceUnavailable = 503
    }
}
