/*
 * Builds a JSON request body for Newtonsoft.Json: a company id, an optional catalog, a list of
 * parameters and a generic list of items, with each property written under the name set by
 * JsonProperty.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.BeltaroPromo.Request
{
    public class RequestBaseModel<T>
    {
        [JsonProperty(PropertyName = "companyId")]
        public string CompanyId { get; set; }
        /// <summary>
        /// NullValueHandling.Ignore drops "catalog" from the JSON when it is null, while the other
        /// null properties are written as null.
        /// </summary>
        [JsonProperty(PropertyName = "catalog", NullValueHandling = NullValueHandling.Ignore)]
        public string Catalog { get; set; }
        [JsonProperty(PropertyName = "params")]
        public List<ParametrosRequest> Parametros { get; set; }
        [JsonProperty(PropertyName = "items")]
        public IList<T> Items { get; set; }
    }

    public class ParametrosRequest
    {
        [JsonProperty(PropertyName = "segmentCode", NullValueHandling = NullValueHandling.Ignore)]
        public string SegmentCode { get; set; }
        /// <summary>
        /// This value is a string, so it is written quoted whatever text it holds.
        /// </summary>
        [JsonProperty(PropertyName = "deleteAllCollectionFirst")]
        public string DeleteAllCollectionFirst { get; set; }
    }
}
