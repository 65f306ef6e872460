/*
 * Serializes to an object with lower-case username and password keys, and its only constructor
 * takes both values up front.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Requests.Ecommerce
{
    public class BeltaroIOTokenRequest
    {
        public BeltaroIOTokenRequest(string username, string password)
        {
            Username = username;
            Password = password;
        }

        [JsonProperty(PropertyName = "username")]
        public string Username { get; set; }

        [JsonProperty(PropertyName = "password")]
        public string Password { get; set; }
    }
}
