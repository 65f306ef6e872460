/*
 * One service within a request, with code, description, item number and value, plus the parts used
 * under "Parts".
 */
using MelveLin.Utils;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Fabrica.Renault
{
    #region ServiceServiceOrders

    public class ServiceServiceOrders
    {
        /// <summary>
        /// Typed object under the lower-case key "edr", so any token type is accepted.
        /// </summary>
        [JsonProperty("edr")]
        public object Edr { get; set; }

        [JsonProperty("CodServ")]
        public string CodServ { get; set; }

        [JsonProperty("DescService")]
        public string DescService { get; set; }

        [JsonProperty("NumItemServ")]
        public string NumItemServ { get; set; }

        [JsonProperty("ServiceValue")]
        public string ServiceValue { get; set; }

        [JsonProperty("Parts")]
        public PartsServiceOrders Parts { get; set; }
    }
    #endregion
}
