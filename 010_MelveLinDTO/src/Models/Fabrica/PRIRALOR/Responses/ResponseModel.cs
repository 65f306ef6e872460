using System.Dynamic;
using System.Net;

namespace MelveLin.DTO.Models.Fabrica.PRIRALOR.Responses;

/// <summary>
/// Internal result wrapper. Success starts as true, so a failure path must set it to false
/// explicitly.
/// </summary>
public class ResponseModel<T>
{
    public T DataInformation { get; set; }
    public bool Success { get; set; } = true;
    public string Message { get; set; }
    public HttpStatusCode Code { get; set; }
    /// <summary>
    /// Holds arbitrary error fields whose shape varies by response.
    /// </summary>
    public ExpandoObject ResponseError { get; set; }
}

/// <summary>
/// Raw PRIRALOR envelope. Without a converter, System.Text.Json reads HttpStatusCode from a JSON number
/// only, not from a string.
/// </summary>
public class ResponseModelApi<T>
{
    [System.Text.Json.Serialization.JsonPropertyName("code")]
    public string Code { get; set; }

    [System.Text.Json.Serialization.JsonPropertyName("mesg")]
    public string Message { get; set; }

    [System.Text.Json.Serialization.JsonPropertyName("state")]
    public HttpStatusCode State { get; set; }

    [System.Text.Json.Serialization.JsonPropertyName("data")]
    public T DataInformation { get; set; }

    /// <summary>
    /// This property has no JsonPropertyName, so it binds under the name "ResponseError".
    /// </summary>
    public ExpandoObject ResponseError { get; set; }
}
