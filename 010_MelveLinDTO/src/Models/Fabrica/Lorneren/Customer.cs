/*
 * Describes the customer of a schedule in EnvioAgendamento: type, document, name and contacts,
 * plus the vehicle in CustomerModel. Every field has a camelCase JSON name.
 */
using MelveLin.Utils;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Fabrica.Lorneren
{
    public class Customer
    {
        [JsonProperty("customerType")]
        public string CustomerType { get; set; }

        /// <summary>
        /// Document, email and phones are marked as nullable strings, while type and name are not.
        /// </summary>
        [JsonProperty("customerDocument")]
        public string? CustomerDocument { get; set; }

        [JsonProperty("customerName")]
        public string CustomerName { get; set; }

        [JsonProperty("customerEmail")]
        public string? CustomerEmail { get; set; }

        [JsonProperty("customerCellPhone")]
        public string? CustomerCellPhone { get; set; }

        [JsonProperty("customerPhone")]
        public string? CustomerPhone { get; set; }

        [JsonProperty("customerModel")]
        public CustomerModel CustomerModel { get; set; }
    }
}
