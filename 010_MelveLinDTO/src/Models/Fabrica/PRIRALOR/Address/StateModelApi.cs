/*
 * Receives one state record from a JSON API; the camelCase JsonPropertyName values are the exact
 * wire names System.Text.Json binds.
 */
using System.Text.Json.Serialization;

namespace MelveLin.DTO.Models.Fabrica.PRIRALOR.Address
{
    public class StateModelApi
    {
        [JsonPropertyName("countryCode")]
        public string CountryCode { get; set; }

        [JsonPropertyName("countryName")]
        public string CountryName { get; set; }

        [JsonPropertyName("stateCode")]
        public string StateCode { get; set; }

        [JsonPropertyName("stateName")]
        public string StateName { get; set; }
    }
}
