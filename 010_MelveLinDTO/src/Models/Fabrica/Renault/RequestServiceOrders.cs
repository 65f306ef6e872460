/*
 * One customer request within RequestsServiceOrders. It holds the item number, description,
 * category, status and dealer and factory subtypes, and the services for it under "Services".
 */
using MelveLin.Utils;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Fabrica.Renault
{
    #region RequestServiceOrders

    public class RequestServiceOrders
    {
        [JsonProperty("Category")]
        public string Category { get; set; }

        [JsonProperty("CategoryDesc")]
        public string CategoryDesc { get; set; }

        [JsonProperty("DescClient")]
        public string DescClient { get; set; }

        [JsonProperty("NumItemCli")]
        public string NumItemCli { get; set; }

        /// <summary>
        /// Lower-case key; a null Status is omitted on output.
        /// </summary>
        [JsonProperty("status", NullValueHandling = NullValueHandling.Ignore)]
        public string Status { get; set; }

        [JsonProperty("SubtypeDealer")]
        public string SubtypeDealer { get; set; }

        [JsonProperty("SubtypeDesc")]
        public string SubtypeDesc { get; set; }

        [JsonProperty("SubtypeFactory")]
        public string SubtypeFactory { get; set; }

        /// <summary>
        /// Nested wrapper whose Service list holds the services; it is null when the key is absent.
        /// </summary>
        [JsonProperty("Services")]
        public ServicesServiceOrders Services { get; set; }
    }
    #endregion
}
