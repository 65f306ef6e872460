/*
 * Wraps the "Service" list of a request; the list is null when the key is absent.
 */
using System.Collections.Generic;
using MelveLin.Utils;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Fabrica.Renault
{
    #region ServicesServiceOrders

    public class ServicesServiceOrders
    {
        [JsonProperty("Service")]
        public IEnumerable<ServiceServiceOrders> Service { get; set; }
    }
    #endregion
}
