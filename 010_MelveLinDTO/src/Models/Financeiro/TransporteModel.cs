/*
 * Holds shipping data, an EnderecoModel under the address key and a description text.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Financeiro
{
    public class TransporteModel
    {
        [JsonProperty(PropertyName = "address")]
        public EnderecoModel EnderecoEnvio { get; set; }

        [JsonProperty(PropertyName = "description")]
        public string Descricao { get; set; }
    }
}
