/*
 * Same name-and-id shape as the other entity references, serialized under "name" and "id".
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class SlaEntityReference
    {
        /// <summary>
        /// Optional parameters let callers set either field alone, e.g. new SlaEntityReference(id:
        /// someGuid) leaves Name null.
        /// </summary>
        public SlaEntityReference(string? name = null, Guid? id = null)
        {
            Name = name;
            Id = id;
        }

        [JsonProperty(PropertyName = "name")]
        public string? Name { get; set; }

        [JsonProperty(PropertyName = "id")]
        public Guid? Id { get; set; }
    }
}
