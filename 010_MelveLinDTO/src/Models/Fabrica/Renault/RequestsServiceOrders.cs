/*
 * Wraps the "Request" list of a ServiceOrder; the list is null when the key is absent.
 */
using System.Collections.Generic;
using MelveLin.Utils;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Fabrica.Renault
{
    #region RequestsServiceOrders
    public class RequestsServiceOrders
    {
        [JsonProperty("Request")]
        public IEnumerable<RequestServiceOrders> Request { get; set; }
    }
    #endregion
}
