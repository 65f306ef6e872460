/*
 * Shapes a token response and a customer list wrapper. The snake_case property names match their
 * JSON keys by name, while JsonProperty maps the dotted keys ".issued" and ".expires" onto
 * Requisitado and Expira.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Geral
{
    public class GerReshopAuthModelResponse
    {
        public string access_token { get; set; }
        public string token_type { get; set; }
        /// <summary>
        /// A long number, separate from the string Expira and the ExpiresDateTime value.
        /// </summary>
        public long expires_in { get; set; }

        [JsonProperty(".issued")]
        public string Requisitado { get; set; }

        [JsonProperty(".expires")]
        public string Expira { get; set; }

        public long UId { get; set; }
        public int TenantId { get; set; }
        public string UserEmail { get; set; }

        public DateTime IssuedDateTime { get; set; }
        public DateTime ExpiresDateTime { get; set; }
    }

    public class WrapperReshopCustomer
    {
        /// <summary>
        /// Starts Customer as an empty list, so it is not null unless a caller sets it to null.
        /// </summary>
        public WrapperReshopCustomer()
        {
            Customer = new List<ReshopCustomerRequestModel>();
        }
        public List<ReshopCustomerRequestModel> Customer { get; set; }
    }
}
