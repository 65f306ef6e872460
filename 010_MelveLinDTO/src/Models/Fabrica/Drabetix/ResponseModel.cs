/*
 * Body found under "Response": the header carries status and messages, and "VEICULO" carries the
 * vehicle data.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Fabrica.Drabetix
{
    public class ResponseModel
    {
        [JsonProperty("HEADER")]
        public HeaderResultModel Header { get; set; }

        [JsonProperty("VEICULO")]
        public VeiculoResultModel Veiculo { get; set; }
    }
}
