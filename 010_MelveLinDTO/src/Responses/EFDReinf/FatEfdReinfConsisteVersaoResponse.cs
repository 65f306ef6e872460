/*
 * Binds two version strings and a DESATUALIZADO flag. The flag is read from JSON rather than
 * computed from the versions, and it stays false when missing.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Responses.EFDReinf
{
    public class FatEfdReinfConsisteVersaoResponse
    {
        [JsonProperty("VERSAO_CLIENTE")]
        public string? VersaoCliente { get; set; }

        [JsonProperty("VERSAO_DVI")]
        public string? VersaoDvi { get; set; }

        [JsonProperty("DESATUALIZADO")]
        public bool Desatualizado { get; set; }
    }
}
