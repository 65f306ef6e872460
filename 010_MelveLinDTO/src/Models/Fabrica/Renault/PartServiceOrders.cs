/*
 * One part line of a service, with description, item number, quantity, reference and values, all
 * kept as strings.
 */
using MelveLin.Utils;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Fabrica.Renault
{
    #region PartServiceOrders

    public class PartServiceOrders
    {
        [JsonProperty("DescPart")]
        public string DescPart { get; set; }

        [JsonProperty("NumItemPart")]
        public string NumItemPart { get; set; }

        [JsonProperty("Quantity")]
        public string Quantity { get; set; }

        [JsonProperty("RefPart")]
        public string RefPart { get; set; }

        /// <summary>
        /// The key is lower-case "valor". On reading, Newtonsoft still matches a differently cased
        /// key, but it always writes this one in lower case.
        /// </summary>
        [JsonProperty("valor")]
        public string Valor { get; set; }

        [JsonProperty("VlUnit")]
        public string VlUnit { get; set; }
    }
    #endregion
}
