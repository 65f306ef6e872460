/*
 * Wraps one string mapped to the JSON key veiculo.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Veiculo
{
    public class InformacoesDropdownVeiculo
    {
        [JsonProperty(PropertyName = "veiculo")]
        public string Veiculo { get; set; }
    }
}
