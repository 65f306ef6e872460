using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    /// <summary>
    /// Response envelope of the vehicle model API, read with System.Text.Json like the family, series and colour
    /// envelopes; the "response" array fills ModeloVeiculo.
    /// </summary>
    public class ModeloVeiculoRetorno
    {
        [JsonPropertyName("statusCode")]
        public string StatusCode { get; set; }

        [JsonPropertyName("processStatus")]
        public string Status { get; set; }

        [JsonPropertyName("response")]
        public List<RennotiaModeloVeiculoModel> ModeloVeiculo { get; set; }
    }

    /// <summary>
    /// Response envelope of the products and services API; the "response" array fills Itens.
    /// </summary>
    public class RennotiaProdServicosRetorno
    {
        [JsonPropertyName("statusCode")]
        public string StatusCode { get; set; }

        [JsonPropertyName("processStatus")]
        public string Status { get; set; }

        [JsonPropertyName("response")]
        public List<RennotiaProdServicosModel> Itens { get; set; }
    }
}
