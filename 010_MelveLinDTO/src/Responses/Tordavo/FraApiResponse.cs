/*
 * JsonProperty pins each property to a lowercase key, so Newtonsoft writes "erro" instead of
 * "Erro". All four values are strings.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Responses.Tordavo
{
    public class FraApiResponse
    {
        [JsonProperty("aplicacao")]
        public string Aplicacao { get; set; }
        [JsonProperty("operacao")]
        public string Operacao { get; set; }
        [JsonProperty("erro")]
        public string Erro { get; set; }
        [JsonProperty("exception")]
        public string Exception { get; set; }
    }
}
