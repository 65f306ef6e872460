/*
 * Receives one city record from a JSON API, with country, state and city codes and their names.
 */
using System.Text.Json.Serialization;

namespace MelveLin.DTO.Models.Fabrica.PRIRALOR.Address
{
    public class CityModelApi
    {
        /// <summary>
        /// System.Text.Json matches names case-sensitively by default, so these camelCase names are
        /// what bind the wire fields.
        /// </summary>
        [JsonPropertyName("countryCode")]
        public string CountryCode { get; set; }
        
        [JsonPropertyName("countryName")]
        public string CountryName { get; set; }

        [JsonPropertyName("stateCode")]
        public string StateCode { get; set; }

        [JsonPropertyName("stateName")]
        public string StateName { get; set; }

        [JsonPropertyName("cityCode")]
        public string CityCode { get; set; }

        [JsonPropertyName("cityName")]
        public string CityName { get; set; }
    }
}
