/*
 * Deserializes one active pre-authorization: its number, claim type, OTC flag, damage code and
 * description, status, request and expiry dates, mileage, expiry mileage and link.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Responses.Fabrica.RENNOTIA
{
    public class RennotiaPreAutorizacaoAtivaResponse
    {
        [JsonProperty("activePreauthorizations")]
        public string ActivePreauthorizations { get; set; }

        [JsonProperty("preAuthorizationNumber")]
        public string PreAuthorizationNumber { get; set; }

        [JsonProperty("claimType")]
        public string ClaimType { get; set; }

        /// <summary>
        /// A missing isOtc reads as false.
        /// </summary>
        [JsonProperty("isOtc")]
        public bool IsOtc { get; set; }

        [JsonProperty("damageCode")]
        public string DamageCode { get; set; }

        [JsonProperty("damageCodeDescription")]
        public string DamageCodeDescription { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("requestDate")]
        public string RequestDate { get; set; }

        /// <summary>
        /// This is an int while expiryMileage is a string, so comparing the two needs a parse of
        /// expiryMileage first.
        /// </summary>
        [JsonProperty("mileage")]
        public int Mileage { get; set; }

        [JsonProperty("expiryDate")]
        public string ExpiryDate { get; set; }

        [JsonProperty("expiryMileage")]
        public string ExpiryMileage { get; set; }

        [JsonProperty("href")]
        public string HRef { get; set; }
    }
}
