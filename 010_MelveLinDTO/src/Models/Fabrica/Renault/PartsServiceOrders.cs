/*
 * Wraps the "Part" list of a service; Newtonsoft fills it with a list when the key is present,
 * otherwise it stays null.
 */
using System.Collections.Generic;
using MelveLin.Utils;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Fabrica.Renault
{
    #region PartsServiceOrders
    
    public class PartsServiceOrders
    {
        [JsonProperty("Part")]
        public IEnumerable<PartServiceOrders> Part { get; set; }
    }

    #endregion
}
