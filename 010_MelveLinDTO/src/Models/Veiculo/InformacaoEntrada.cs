/*
 * Request body for a stock entry: chassi, operator cpf, veiculo code, entry date and odometer
 * timestamp, all nullable strings.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Veiculo
{
    public class InformacaoEntrada
    {
        [JsonProperty(PropertyName = "chassi")]
        public string? Chassi { get; set; }

        [JsonProperty(PropertyName = "cpfOperador")]
        public string? CpfOperador { get; set; }

        [JsonProperty(PropertyName = "veiculo")]
        public string? Veiculo { get; set; }

        [JsonProperty(PropertyName = "dataEntrada")]
        public string? DataEntrada { get; set; }

        /// <summary>
        /// The timestamp is a string rather than a DateTime, so no date parsing happens on
        /// deserialization.
        /// </summary>
        [JsonProperty(PropertyName = "dataHoraMedHodrometro")]
        public string? DataHoraMedHodrometro { get; set; }
    }
}
