/*
 * Shapes a JSON record keyed "idc", "idg" and "smName"; any missing key leaves its property null.
 */
using Newtonsoft.Json;
using System;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class BusinessGroupDto
    {         
        [JsonProperty(PropertyName = "idc")]
        public AccountEntityReference? Idc { get; set; }
        [JsonProperty(PropertyName = "idg")]
        public Guid? Idg { get; set; }
        [JsonProperty(PropertyName = "smName")]
        public string? SmName { get; set; }
        /// <summary>
        /// Without a JsonProperty, Json.NET uses the key "Status" here.
        /// </summary>
        public string? Status { get; set; }
    }
}
