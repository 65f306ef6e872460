/*
 * Pairs an operation string with a customer string for Newtonsoft.Json, and does not implement
 * ICatalogoItem.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.BeltaroPromo.Catalogos
{
    public class SegmentsModel
    {
        [JsonProperty(PropertyName = "operation")]
        public string Operation { get; set; }
        [JsonProperty(PropertyName = "customer")]
        public string Customer { get; set; }
    }
}
