/*
 * Carries one authorization string, read from and written to the JSON key "authorization".
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Veiculo
{
    public class AuthorizationResponse
    {        
        [JsonProperty("authorization")]
        public string? Authorization { get; set; }
    }
}
