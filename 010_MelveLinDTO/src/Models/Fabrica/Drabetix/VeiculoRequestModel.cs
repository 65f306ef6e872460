/*
 * Vehicle identifiers sent under "VEICULO"; null strings are still written, because Newtonsoft
 * includes nulls by default.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Fabrica.Drabetix
{
    public class VeiculoRequestModel
    {
        [JsonProperty("CHASSI")]
        public string Chassi { get; set; }

        [JsonProperty("PLACA")]
        public string Placa { get; set; }
    }
}
