/*
 * Wraps a cancellation reason code, serialized as reasonCancellationCode.
 */
using MelveLin.Utils;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Fabrica.Lorneren
{
    public class ReasonCancellation
    {
        [JsonProperty("reasonCancellationCode")]
        public string? ReasonCancellationCode { get; set; }
    }
}
