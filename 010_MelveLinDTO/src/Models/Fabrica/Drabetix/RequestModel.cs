/*
 * Request body shape: {"HEADER": {...}, "VEICULO": {"CHASSI": ..., "PLACA": ...}}, with the same
 * top-level keys as ResponseModel.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Fabrica.Drabetix
{
    public class RequestModel
    {
        [JsonProperty("HEADER")]
        public HeaderConsultaVeiculosModel Header { get; set; }

        [JsonProperty("VEICULO")]
        public VeiculoRequestModel Veiculo { get; set; }
    }
}
