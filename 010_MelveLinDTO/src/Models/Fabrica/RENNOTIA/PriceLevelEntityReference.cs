/*
 * Holds the default price level link as a nullable name and GUID id; new
 * PriceLevelEntityReference() gives a reference with both null.
 */
using Newtonsoft.Json;
using System;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class PriceLevelEntityReference {

        public PriceLevelEntityReference(string? name = null, Guid? id = null) {
            this.Name = name;
            this.Id = id;
        }

        [JsonProperty("name")]
        public string? Name { get; set; }

        [JsonProperty("id")]
        public Guid? Id { get; set; }
    }
}
