/*
 * Base types for bus calls. Requests carry the client's credentials and responses carry an error
 * code and message.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Geral
{
    /// <summary>
    /// Json.NET leaves out a null Username or Password when it serializes this object.
    /// </summary>
    [JsonObject(ItemNullValueHandling = NullValueHandling.Ignore)]
    public class UserModel
    {
        public string Username { get; set; }
        public string Password { get; set; }
    }

    public class BusBaseRequest
    {
        public UserModel CredenciaisDoCliente { get; set; }
    }

    public class BusBaseResponse
    {
        public string ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
    }
}
