/*
 * Maps a warranty registration reply: the vehicle identifier under finOrVin, the registration ID
 * and the status; the registration date stays an unparsed string.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Responses.Fabrica.RENNOTIA
{
    public class RegistroGarantiaClaraResponse
    {
        [JsonProperty("finOrVin")]
        public string FinOrVin { get; set; }

        [JsonProperty("warrantyRegistrationID")]
        public string WarrantyRegistrationId { get; set; }

        [JsonProperty("warrantyRegistrationDate")]
        public string WarrantyRegistrationDate { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }
    }
}
