/*
 * Holds a postal address serialized with snake_case JSON keys, used as the shipping address in
 * TransporteModel. Every field is a plain string, so nothing here checks the format of the zip
 * code or the state.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Financeiro
{
    public class EnderecoModel
    {
        [JsonProperty(PropertyName = "line_1")]
        public string Linha { get; set; }

        [JsonProperty(PropertyName = "zip_code")]
        public string Cep { get; set; }

        [JsonProperty(PropertyName = "city")]
        public string Cidade { get; set; }

        [JsonProperty(PropertyName = "state")]
        public string Estado { get; set; }

        [JsonProperty(PropertyName = "country")]
        public string Pais { get; set; }
    }
}
