/*
 * Holds a name and id serialized as "name" and "id", both nullable.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class RolesEntityReference
    {
        /// <summary>
        /// With no parameterless constructor, Json.NET builds instances through this one, passing
        /// null for any key the JSON omits.
        /// </summary>
        public RolesEntityReference(string? name = null, Guid? id = null)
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
