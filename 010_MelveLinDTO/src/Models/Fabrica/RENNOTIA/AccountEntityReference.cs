/*
 * Holds a link to an account record as an optional display name and GUID id, which Newtonsoft
 * serializes under the keys name and id.
 */
using Newtonsoft.Json;
using System;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class AccountEntityReference {

        public AccountEntityReference(string? name = null, Guid? id = null) {
            this.Name = name;
            this.Id = id;
        }

        [JsonProperty("name")]
        public string? Name { get; set; }

        [JsonProperty("id")]
        public Guid? Id { get; set; }
    }
}
