/*
 * Binds a two-key JSON object, IDEVENTO and PROTOCOLO, to nullable strings that stay null when a
 * key is missing.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Responses.EFDReinf.EvtSerie4000.Evt9005
{
    public class FatConsultaRetencoesFonteResponse
    {
        [JsonProperty("IDEVENTO")]
        public string? IdEvento { get; set; } = null;

        [JsonProperty("PROTOCOLO")]
        public string? Protocolo { get; set; } = null;
    }
}
