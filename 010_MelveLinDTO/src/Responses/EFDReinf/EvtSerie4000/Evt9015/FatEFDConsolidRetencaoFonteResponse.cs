/*
 * Binds IDEVENTO, PROTOCOLO and DHPROCESSAMENTO to strings; the processing timestamp stays
 * unparsed text, and a missing key leaves null.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Responses.EFDReinf.EvtSerie4000.Evt9015
{
    public class FatEFDConsolidRetencaoFonteResponse
    {
        [JsonProperty("IDEVENTO")]
        public string? IdEvento { get; set; } = null;

        [JsonProperty("PROTOCOLO")]
        public string? Protocolo { get; set; } = null;

        [JsonProperty("DHPROCESSAMENTO")]
        public string? DHProcessamento { get; set; } = null;
    }
}
