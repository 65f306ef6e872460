/*
 * Reads the token and instance_url fields from a JSON response.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Configuracao.SalesForce
{
    public class ConsultaChamadosSalesForceResponse
    {
        [JsonProperty("token")]
        public string Token { get; set; }

        [JsonProperty("instance_url")]
        public string InstanceUrl { get; set; }
    }
}
