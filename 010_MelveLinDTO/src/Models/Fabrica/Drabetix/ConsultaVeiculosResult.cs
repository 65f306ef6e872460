/*
 * Outer JSON envelope: the payload sits under the "Response" key as a ResponseModel.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Fabrica.Drabetix
{
    public class ConsultaVeiculosResult
    {
        [JsonProperty("Response")]
        public ResponseModel Response { get; set; }
    }
}
