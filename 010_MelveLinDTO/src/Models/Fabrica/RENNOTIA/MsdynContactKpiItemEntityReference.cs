/*
 * Carries a name and id pair that serializes to the JSON keys "name" and "id"; both stay null
 * unless set.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.RENNOTIA
{
    public class MsdynContactKpiItemEntityReference
    {
        /// <summary>
        /// Every parameter is optional, so a bare new call yields a reference with both fields
        /// null.
        /// </summary>
        public MsdynContactKpiItemEntityReference(string? name = null, Guid? id = null)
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
