/*
 * Receives the token field of a JSON response as a plain string.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Results.Ecommerce;

public class BeltaroIOTokenResult
{
    [JsonProperty(PropertyName = "token")]
    public string Token { get; set; }
}
